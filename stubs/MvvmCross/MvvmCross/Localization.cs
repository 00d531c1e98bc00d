// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Localization): text lookup by namespace, type and name. Own code written from the callers.
using Cirrious.CrossCore;

namespace Cirrious.MvvmCross.Localization
{
	public interface IMvxTextProvider
	{
		string GetText(string namespaceKey, string typeKey, string name);
		string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs);
	}

	public interface IMvxLanguageBinder
	{
		string GetText(string entryKey);
	}

	/// <summary>Texts of one namespace and type, from the IMvxTextProvider in IoC (the key itself while none is registered).</summary>
	public class MvxLanguageBinder : IMvxLanguageBinder
	{
		private readonly string _namespaceName;
		private readonly string _typeName;

		public MvxLanguageBinder(string namespaceName = null, string typeName = null)
		{
			_namespaceName = namespaceName;
			_typeName = typeName;
		}

		public string GetText(string entryKey)
		{
			IMvxTextProvider provider;
			return Mvx.TryResolve(out provider) ? provider.GetText(_namespaceName, _typeName, entryKey) : entryKey;
		}
	}
}
