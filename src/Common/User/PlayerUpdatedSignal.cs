using Zenject;

namespace Common.User
{
	/// <summary>
	/// Fired when the player's state changed (credits, swords, jobs).
	/// </summary>
	public class PlayerUpdatedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}
}
