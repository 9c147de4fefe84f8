/*
 * Sends shop purchases to the backend, fires the sword or chest signal once a purchase resolves,
 * and picks the daily selection of shop items.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Content;
using GalnoRex;
using GalnoRex.Content;
using Zenject;
using Platform;
using System.Linq;

namespace SeldeTra.ShopApp
{
	public sealed class ShopController
	{
		BackendService _backendService;

		BuySwordSignal.Trigger _buySwordTrigger;
		BuyChestSignal.Trigger _buyChestTrigger;

		System.Random _dayRandom;

		[Inject]
		void Construct(BackendService backendService, BuySwordSignal.Trigger buySwordTrigger, BuyChestSignal.Trigger buyChestTrigger)
		{
			_backendService = backendService;
			_buySwordTrigger = buySwordTrigger;
			_buyChestTrigger = buyChestTrigger;

			// Seeded with the UTC day of the year, so controllers built on the same day start from
			// the same random sequence; day 45 of any year gives the same seed.
			_dayRandom = new System.Random(System.DateTime.UtcNow.DayOfYear);
		}

		public void BuyItem(Sword sword)
		{
			_backendService.BuySword(sword.Id, 1).Done( vo => {
				_buySwordTrigger.Fire(sword);
			});
		}

		public void BuyItem(RewardCollection chest)
		{
			_backendService.BuyRewardCollection(chest.Id, chest.Level).Done( vo => {
				_buyChestTrigger.Fire(chest);
			});
		}

		public void BuyItem(RewardCollectionUpgrade spray)
		{
			// No signal is fired for upgrades.
			_backendService.BuyRewardCollectionUpgrade(spray.Id);
		}

		public List<T> GetObjects<T>(List<T> objecList, float amount)
		{
			// The caller's list is shuffled with the day-seeded generator before the first three
			// are copied out; a list with fewer than three items comes back whole.
			objecList.Shuffle(_dayRandom);

			return new List<T>(objecList.Take(3));
		}
	}
}
