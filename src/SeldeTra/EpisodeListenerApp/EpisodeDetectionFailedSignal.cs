using Zenject;

namespace SeldeTra.EpisodeListenerApp
{
	/// <summary>
	/// Carries the reason, one of the FailedEpisodeMessage constants.
	/// </summary>
	public class EpisodeDetectionFailedSignal : Signal<string>
	{
		public class Trigger : TriggerBase { }
	}
}
