using Zenject;

namespace SeldeTra
{
	public class QuavaVioWillLaunchSignal : Signal<SeldeTraettings>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Fired once the app's scenes are loaded.
	/// </summary>
	public class QuavaVioDidLaunchSignal : Signal<SeldeTraettings>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Fired on every launch, a relaunch of the current app too; the args may be null.
	/// </summary>
	public class QuavaVioDidLaunchWithArgsSignal : Signal<QuavaVioLaunchArgs>
	{
		public class Trigger : TriggerBase { }
	}

	public class PlayerJobsPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AdventureJobsPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AdventureJobsSwordSelectPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class VlogsPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class EpisodesPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}
}
