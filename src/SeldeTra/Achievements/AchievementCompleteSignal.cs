/*
 * A signal that carries the achievement just completed.
 */
using Common.Content;
using Zenject;

namespace SeldeTra.Achievements
{
	public class AchievementCompleteSignal : Signal<Achievement>
	{
		public class Trigger : TriggerBase { }
	}
}
