/*
 * Adds a fallback language code, a check for whether the current language is the fallback, and a
 * setter to the current-language view.
 */
using Common.Content;
using GalnoRex.Content;
using RSG;

namespace Localization
{
    public interface ILanguagePreference : ICurrentLanguage
    {
        string FallbackLanguageCode { get; }
        bool IsCurrentFallbackLanguage { get; }
		void SetLanguage(string languageCode);
    }
}
