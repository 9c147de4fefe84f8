using Common.Content;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	/// <summary>
	/// Carries the search text once the player is done filtering.
	/// </summary>
	public class SwordFilteredSearchSignal : Signal<string>
	{
		public class Trigger : TriggerBase { }
	}

	public class SwordDetailsViewedSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase { }
	}

	public class MySwordsPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class AllSwordsPageViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the sword that levelled up by fusing.
	/// </summary>
	public class SwordFusedSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase { }
	}
}
