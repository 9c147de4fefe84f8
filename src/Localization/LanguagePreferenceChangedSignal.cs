using Zenject;

namespace Localization
{
	/// <summary>
	/// Carries the new language code.
	/// </summary>
	public class LanguagePreferenceChangedSignal : Signal<string>
	{
		public class Trigger : TriggerBase { }
	}
}
