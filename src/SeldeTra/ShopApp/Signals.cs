/*
 * Zenject signals for buying a sword or a chest, carrying the Sword or RewardCollection.
 */
using Common.Content;
using Zenject;

namespace SeldeTra.ShopApp
{
	public class BuySwordSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase { }
	}

	public class BuyChestSignal : Signal<RewardCollection>
	{
		public class Trigger : TriggerBase { }
	}
}
