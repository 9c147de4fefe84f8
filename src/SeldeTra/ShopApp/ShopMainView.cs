/*
 * Builds the shop screen and runs the purchase flow. On Start it fills the sword strip with an
 * optional ad card and the shoppable swords, animates the strip, and lists the daily shop chests.
 * Tiles call ShowItemPanel, which plays a swish, fills ItemPanel, opens the overlay buy page and
 * waits for the panel's answer. A true answer is handed to ShopController for that item type, and
 * either answer closes the overlay.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using GalnoRex;
using SeldeTra.RewardsApp.RewardViews;
using CalvaVan.UI;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;

namespace SeldeTra.ShopApp
{
	public class ShopMainView : MonoBehaviour
	{
		[SerializeField]
		ShopItemView _itemPrefab;
		[SerializeField]
		ItemPanel _itemPanel;
		[SerializeField]
		ScrollRect _swordScrollRect;
		[SerializeField]
		Transform _chestScrollPanel;
		[SerializeField, Header("Pages")]
		PageGroup _pageGroup;
		[SerializeField]
		PageGroup _overlayPageGroup;
		[SerializeField]
		Page _buyItemPage;

		[SerializeField, Header("Sound")]
		SoundGroup _swishSounds;

		[Inject]
		SoundManager _soundManager;
		[Inject]
		ShopController _shopController;

		Promise<bool> _buyPromise;

		[Inject]
		SwordRepository _swordRepository;
		[Inject]
		ShopSwordView.Factory _swordFactory;
		[Inject]
		RewardCollectionRepository _rewardCollectionRepository;
		[Inject]
		ChestRewardView.EventFactory _chestFactory;
		[Inject]
		ShopRandomSword.Factory _randomSword;

		/// <summary>
		/// Swords are built before chests.
		/// </summary>
		void Start()
		{
			AddSwords();
			UpdateItems();
		}

		public void ShowItemPanel(GameObject item, Sword sword)
		{
			_soundManager.PlaySfx(_swishSounds.GetClip());
			_itemPanel.SetItem(item, sword.Name, sword.Price);

			// The sword is bought only if the panel resolves true; false just closes the overlay.
			BuyItem().Done( buy => {
				if(buy)
				{
					_shopController.BuyItem(sword);
				}
			});
		}

		public void ShowItemPanel(GameObject item, RewardCollection chest)
		{
			_soundManager.PlaySfx(_swishSounds.GetClip());
			_itemPanel.SetItem(item, chest.Name, chest.Price);

			BuyItem().Done( buy => {
				if (buy)
				{
					_shopController.BuyItem(chest);
				}
			});
		}

		public void ShowItemPanel(GameObject item, RewardCollectionUpgrade spray)
		{
			_soundManager.PlaySfx(_swishSounds.GetClip());
			_itemPanel.SetItem(item, spray.Name, spray.Price);

			BuyItem().Done( buy => {
				if (buy)
				{
					_shopController.BuyItem(spray);
				}
			});
		}

		/// <summary>
		/// A new promise each call: the panel's answer is forwarded into it inside Then, and
		/// HideAll runs in the following Done for both answers, after the caller's handler has
		/// received the answer.
		/// </summary>
		IPromise<bool> BuyItem()
		{
			_buyPromise = new Promise<bool>();

			_overlayPageGroup.SetCurrentPage(_buyItemPage);
			_itemPanel.BuyPanel().Then( buy => {
				_buyPromise.Resolve(buy);
			}).Done( () => {
				_overlayPageGroup.HideAll();
			});

			return _buyPromise;
		}

		void UpdateItems()
		{
			_chestScrollPanel.DestroyAllChildren();

			AddChests();
		}

		void AddSwords()
		{
			var advertSwords = _swordRepository.GetAdSwords();
			var shopSwords = _swordRepository.GetShoppableSwords();
			// Clearing first keeps a second call from leaving old tiles in the strip.
			_swordScrollRect.content.DestroyAllChildren();
			AddRandomSwordItem(advertSwords);
			AddShopSwords(shopSwords);

			// start on the far right side of the slider
			_swordScrollRect.horizontalNormalizedPosition = 1.0f;

			// From the right end the strip slides to the left end over 1.6 seconds after a
			// 0.4-second wait, so the whole row has scrolled past two seconds after the start.
			_swordScrollRect
				.DOHorizontalNormalizedPos(0.0f, 1.6f)
				.SetEase(Ease.InOutQuad)
				.SetDelay(0.4f);
		}

		void AddShopSwords(IEnumerable<Sword> shop)
		{
			foreach (var sword in shop) {
				var itemView = Instantiate(_itemPrefab);
				itemView.transform.SetParent(_swordScrollRect.content, false);

				// The factory builds the sword's visual, which SetItem then moves into the tile's
				// holder.
				var swordView = _swordFactory.Create(sword);
				itemView.SetItem(this, swordView.gameObject, sword);
			}
		}

		void AddRandomSwordItem(IEnumerable<Sword> randomSwords)
		{
			// The ad card is added only for exactly four ad swords; three or five give only the
			// warning.
			if (randomSwords.Count() == 4) {
				var swordView = _randomSword.Create(randomSwords);
				swordView.transform.SetParent(_swordScrollRect.content, false);
			}
			else {
				Debug.LogWarning("not enough swords with ad flag");
			}
		}

		void AddChests()
		{
			var rewardCollections = _rewardCollectionRepository.GetAllRewardCollections()
				.Where(reward => reward.Shop).ToList();

			// At most three shop-flagged collections come back, in the controller's day-seeded
			// order.
			var lootCrates = _shopController.GetObjects(rewardCollections, 3);

			for (int i = 0; i < lootCrates.Count; i++)
			{
				var itemView = Instantiate(_itemPrefab);
				itemView.transform.SetParent(_chestScrollPanel, false);

				// The chest visual is always built at level 1 with amount 1, while a purchase
				// sends the collection's own Level.
				var chestView = _chestFactory.Create(new GalnoRex.EventsResponseVO.Event.RewardCollectionData
				{
					rewardCollectionId = lootCrates[i].Id,
					level = 1,
					amount = 1
				});

				itemView.SetItem(this, chestView.gameObject, lootCrates[i]);
			}
		}
	}
}
