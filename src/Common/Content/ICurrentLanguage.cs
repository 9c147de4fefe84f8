/*
 * Exposes the current language code in two forms, one of which says it may be empty.
 */
namespace Common.Content
{
    public interface ICurrentLanguage
    {
        string CurrentLanguageCode { get; }
        string CurrentLanguageCodeOrEmpty { get; }
    }
}
