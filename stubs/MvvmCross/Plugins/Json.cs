// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.Json): JSON text through Newtonsoft.Json. Own code written from the callers.
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Newtonsoft.Json;

namespace Cirrious.CrossCore.Platform
{
	public interface IMvxJsonConverter
	{
		T DeserializeObject<T>(string inputText);
		string SerializeObject(object toSerialise);
	}
}

namespace Cirrious.MvvmCross.Plugins.Json
{
	public class MvxJsonConverter : IMvxJsonConverter
	{
		/// <summary>
		/// Newtonsoft's default settings are used for both directions; MvvmCross's converter passes
		/// its own serializer settings.
		/// </summary>
		public T DeserializeObject<T>(string inputText)
		{
			return JsonConvert.DeserializeObject<T>(inputText);
		}

		public string SerializeObject(object toSerialise)
		{
			return JsonConvert.SerializeObject(toSerialise);
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			Mvx.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
		}
	}
}
