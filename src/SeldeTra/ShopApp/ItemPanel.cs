/*
 * Purchase confirmation panel: SetItem shows a copy of the item with its name and price and
 * enables confirm only when the player's credits cover the price, e.g. 100 credits against a price
 * of 120 disables it. BuyPanel hands out a fresh promise that ConfirmPurchase resolves with the
 * player's choice, so BuyPanel must come first.
 */
using CalvaVan.Utils;
using Common.User;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
	public class ItemPanel : MonoBehaviour
	{
		[SerializeField]
		Transform _itemHolder;
		[SerializeField]
		TMP_Text _itemText;
		[SerializeField]
		TMP_Text _priceText;
		[SerializeField]
		Button _confirmButton;

		Player _player;

		Promise<bool> _buyPromise;

		[Inject]
		void Construct(Player player)
		{
			_player = player;
		}

		public void SetItem(GameObject item, string itemName, int itemPrice)
		{
			Duplicate(item);
			_itemText.text = itemName;
			_priceText.text = itemPrice.ToString();

			_confirmButton.interactable = _player.PlayerState.credits >= itemPrice;
		}

		public IPromise<bool> BuyPanel()
		{
			_buyPromise = new Promise<bool>();

			return _buyPromise;
		}

		public void ConfirmPurchase(bool buy)
		{
			_buyPromise.Resolve(buy);
		}

		void Duplicate(GameObject item)
		{
			// Earlier copies are destroyed first so the holder shows only one item; SetParent with
			// false keeps the copy's local layout values.
			_itemHolder.DestroyAllChildren();
			var newItem = Instantiate(item);
			newItem.transform.SetParent(_itemHolder, false);
		}
	}
}
