// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.JsonLocalisation): texts read from the app's JSON resource files. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.Plugins.ResourceLoader;
using Newtonsoft.Json;

namespace Cirrious.MvvmCross.Plugins.JsonLocalisation
{
	/// <summary>Texts by namespace, type and name; a missing name gives the name itself.</summary>
	public class MvxJsonDictionaryTextProvider : IMvxTextProvider
	{
		private readonly Dictionary<string, string> _entries = new Dictionary<string, string>();

		/// <summary>Adds the entries of a flat JSON object of name/text pairs, replacing texts already held.</summary>
		public void LoadJson(string namespaceKey, string typeKey, string json)
		{
			var entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
			lock (_entries)
				foreach (var entry in entries)
					_entries[Key(namespaceKey, typeKey, entry.Key)] = entry.Value;
		}

		public string GetText(string namespaceKey, string typeKey, string name)
		{
			string text;
			lock (_entries)
				if (_entries.TryGetValue(Key(namespaceKey, typeKey, name), out text))
					return text;
			Mvx.Trace("No text for {0}|{1}|{2}", namespaceKey, typeKey, name);
			return name;
		}

		public string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs)
		{
			var text = GetText(namespaceKey, typeKey, name);
			if (formatArgs == null || formatArgs.Length == 0 || text == null)
				return text;
			try
			{
				return string.Format(CultureInfo.CurrentCulture, text, formatArgs);
			}
			catch (FormatException)
			{
				Mvx.Warning("Text {0} does not fit its {1} arguments", name, formatArgs.Length);
				return text;
			}
		}

		private static string Key(string namespaceKey, string typeKey, string name)
		{
			return namespaceKey + "|" + typeKey + "|" + name;
		}
	}

	/// <summary>
	/// Loads &lt;root&gt;/[&lt;folder&gt;/]&lt;file&gt;.json for each (type key, file) of ResourceFiles through the IMvxResourceLoader;
	/// a later load overlays the texts of an earlier one, and a missing file is skipped.
	/// </summary>
	public abstract class MvxTextProviderBuilder
	{
		private readonly string _generalNamespaceKey;
		private readonly string _rootFolderForResources;
		private readonly MvxJsonDictionaryTextProvider _textProvider = new MvxJsonDictionaryTextProvider();

		protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources)
		{
			_generalNamespaceKey = generalNamespaceKey;
			_rootFolderForResources = rootFolderForResources;
		}

		protected abstract IDictionary<string, string> ResourceFiles { get; }

		public IMvxTextProvider TextProvider
		{
			get { return _textProvider; }
		}

		public void LoadResources(string whichLocalisationFolder)
		{
			IMvxResourceLoader loader;
			if (!Mvx.TryResolve(out loader))
				loader = new MvxFileResourceLoader(MvxFileResourceLoader.DefaultRoot);
			foreach (var file in ResourceFiles)
			{
				var path = _rootFolderForResources + "/" + (string.IsNullOrEmpty(whichLocalisationFolder) ? "" : whichLocalisationFolder + "/") + file.Value + ".json";
				if (!loader.ResourceExists(path))
				{
					Mvx.Warning("Text resource {0} not found", path);
					continue;
				}
				_textProvider.LoadJson(_generalNamespaceKey, file.Key, loader.GetTextResource(path));
			}
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
		}
	}
}
