/*
 * Adapts IMvxTextProvider to ISimpleText. Every key is looked up in TextProviderBuilder's fixed
 * general and shared namespaces, and the format arguments are passed through.
 */
using Cirrious.MvvmCross.Localization;

namespace ObvaTec.Common.Services
{
    public class SimpleTextProvider : ISimpleText
    {
        private readonly IMvxTextProvider _textProvider;

        public SimpleTextProvider(IMvxTextProvider textProvider)
        {
            _textProvider = textProvider;
        }

        public string GetText(string key, params object[] args)
        {
            return _textProvider.GetText(TextProviderBuilder.GeneralNamespace, TextProviderBuilder.SharedNamespace, key, args);
        }
    }
}
