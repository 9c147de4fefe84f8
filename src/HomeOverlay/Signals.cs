using Zenject;

namespace HomeOverlay
{
	/// <summary>
	/// Shows or hides the hint on the home button.
	/// </summary>
	public class ShowHomeButtonIndicatorSignal : Signal<bool>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Shows or hides the phone overlay.
	/// </summary>
	public class SetOverlayVisibleCommand : Command<bool>
	{
	}
}
