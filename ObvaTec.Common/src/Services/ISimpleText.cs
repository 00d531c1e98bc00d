/*
 * Returns text for a key and accepts any number of extra arguments.
 */
namespace ObvaTec.Common.Services
{
    public interface ISimpleText
    {
        string GetText(string key, params object[] args);
    }
}
