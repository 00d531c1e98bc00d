/*
 * Sets up JSON text resources under TextResources with one shared resource file. SetLanguage loads
 * the default resources (empty code) and then, for a non-empty code, that language's resources.
 * SimpleText wraps the current TextProvider in a new adapter on every read.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace ObvaTec.Common.Services
{
    public class TextProviderBuilder : MvxTextProviderBuilder, ILanguageControl
    {
        public const string RootFolderForResources = "TextResources";
        public const string GeneralNamespace = "Fensabex";
        public const string SharedNamespace = "Shared";

        private string _code;

        public TextProviderBuilder() : base(GeneralNamespace, RootFolderForResources)
        {
        }

        public ISimpleText SimpleText { get { return new SimpleTextProvider(TextProvider); } }

        public string GetLanguage()
        {
            return _code;
        }

        public void SetLanguage(string code = null)
        {
            // Repeating the same code does nothing, so calling SetLanguage("da") twice loads only
            // once. _code starts as null, so calling SetLanguage() on a new builder loads nothing.
            if (_code == code) return;
            _code = code;
            LoadResources(string.Empty);
            if (!string.IsNullOrEmpty(code)) LoadResources(code);
        }

        protected override IDictionary<string, string> ResourceFiles
        {
            get { return new Dictionary<string, string> { { SharedNamespace, "shared" } }; }
        }
    }
}
