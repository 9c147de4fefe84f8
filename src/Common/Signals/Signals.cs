using Common.Content;
using SeldeTra.ErrorApp;
using Zenject;

namespace Common.Signals
{
	/// <summary>
	/// Fired once the content is synced, the backend is initialized and the version is accepted.
	/// </summary>
	public class AppDidInitializeSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Fired after login, once the start app has launched.
	/// </summary>
	public class AppDidStartSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AppDidPauseSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AppDidResumeSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AppErrorSignal : Signal<ErrorMessage>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the id of the player job that started.
	/// </summary>
	public class PlayerJobStartedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	public class PlayerJobsUpdatedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the id of the adventure job that started.
	/// </summary>
	public class AdventureJobStartedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the id of the job whose reward the player has seen.
	/// </summary>
	public class RewardViewedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	public class TrophyCompleteSignal : Signal<Trophy>
	{
		public class Trigger : TriggerBase { }
	}

	public class VlogVideoViewedSignal : Signal<VlogVideo>
	{
		public class Trigger : TriggerBase { }
	}

	public class EpisodeVideoViewedSignal : Signal<EpisodeVideo>
	{
		public class Trigger : TriggerBase { }
	}
}
