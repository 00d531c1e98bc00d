/*
 * Turns a resource key into localized text through an ISimpleText that is resolved on first use
 * and then cached. A null or empty key is returned as is.
 */
namespace ObvaTec.Common.Services
{
	using Cirrious.CrossCore;
	public static class LanguageExtensions
	{
		private static ISimpleText _simpleText;

		private static ISimpleText SimpleText
		{
			get
			{		
				_simpleText = _simpleText ?? Mvx.Resolve<ISimpleText>();
				return _simpleText;
			}
		}
		
		public static string Local(this string key, params object[] args)
		{
			if (string.IsNullOrEmpty(key)) return key;
			return SimpleText.GetText(key, args);
		}
    }
}
