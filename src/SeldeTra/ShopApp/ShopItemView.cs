/*
 * Clickable shop tile that shows the price and name of one sword, reward collection or upgrade. It
 * places the given item view under its holder, and on click it asks ShopMainView to open the
 * purchase panel for whichever item it holds.
 */
using Common.Content;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SeldeTra.ShopApp
{
	public class ShopItemView : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		Transform _itemHolder;
		[SerializeField]
		TMP_Text _nameText;
		[SerializeField]
		TMP_Text _priceText;

		ShopMainView _mainView;

		GameObject _item;
		Sword _sword;
		RewardCollection _chest;
		RewardCollectionUpgrade _spray;

		public void SetItem(ShopMainView mainView, GameObject item, Sword sword)
		{
			SetBase(mainView, item);
			_sword = sword;
			_priceText.text = _sword.Price.ToString();
			_nameText.text = _sword.Name;
		}

		public void SetItem(ShopMainView mainView, GameObject item, RewardCollection chest)
		{
			SetBase(mainView, item);
			_chest = chest;
			_priceText.text = _chest.Price.ToString();
			_nameText.text = _chest.Name;
		}

		public void SetItem(ShopMainView mainView, GameObject item, RewardCollectionUpgrade spray)
		{
			SetBase(mainView, item);
			_spray = spray;
			_priceText.text = _spray.Price.ToString();
			_nameText.text = _spray.Name;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Checked in the order sword, chest, upgrade; a tile on which SetItem was never called
			// ignores clicks.
			if (null != _sword) {
				_mainView.ShowItemPanel(_item, _sword);
			}
			else if (null != _chest) {
				_mainView.ShowItemPanel(_item, _chest);
			}
			else if (null != _spray) {
				_mainView.ShowItemPanel(_item, _spray);
			}
		}

		void SetBase(ShopMainView mainView, GameObject item)
		{
			_mainView = mainView;

			_item = item;
			// The item is moved, not copied; false keeps its local position, rotation and scale.
			_item.transform.SetParent(_itemHolder, false);
		}
	}
}
