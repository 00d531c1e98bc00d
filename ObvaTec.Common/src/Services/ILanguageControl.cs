/*
 * Reads and sets the language code. Calling SetLanguage with no argument passes null.
 */
namespace ObvaTec.Common.Services
{
    public interface ILanguageControl
    {
        string GetLanguage();

        void SetLanguage(string code = null);
    }
}
