using Zenject;

namespace Common.Content
{
	/// <summary>
	/// Carries the id of a content item whose state for the player changed.
	/// </summary>
	public class ContentUpdatedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	public class CharacterDetailsViewedSignal : Signal<Character>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the id of the map location the player looked at.
	/// </summary>
	public class MapLocationViewedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	public class MapLocationDetailsViewedSignal : Signal<MapLocation>
	{
		public class Trigger : TriggerBase { }
	}

	public class MapLocationExploredSignal : Signal<MapLocation>
	{
		public class Trigger : TriggerBase { }
	}
}
