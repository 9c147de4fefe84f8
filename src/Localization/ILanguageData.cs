/*
 * A read-only key-to-string lookup for one language, with a check for whether a key exists.
 */
namespace Localization
{
    public interface ILanguageData
    {
        string this[string key] { get; }
        bool ContainsKey(string key);
    }
}
