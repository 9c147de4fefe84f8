/*
 * Zenject bindings for the shop scene: ShopController is bound for injection, the main view and
 * the carousel are bound as the scene objects set in the inspector, and three factories build
 * views from prefabs with a runtime argument (a Sword, a RewardCollectionUpgrade or a sword list).
 */
using Common;
using Common.Content;
using Common.Moddable;
using Common.Signals;
using Common.User;
using GalnoRex.Signals;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;
using Platform.UI;
using GalnoRex;

namespace SeldeTra.ShopApp
{
	public class ShopAppInstaller : MonoInstaller
	{
		[SerializeField]
		ShopMainView _mainView;
		[SerializeField]
		ShopSwordView _shopSwordItem;
		[SerializeField]
		ShopSprayView _shopSprayItem;
		[SerializeField]
		ShopRandomSword _randomSword;
		[SerializeField]
		ShopRandomSwordCarousel _randomSwordCarousel;

		public override void InstallBindings()
		{
			Container.BindAllAsSingle<ShopController>();

			Container.BindInstance(_mainView);

			Container
				.BindFactory<Sword, ShopSwordView, ShopSwordView.Factory>()
				.FromPrefab(_shopSwordItem);
			Container
				.BindFactory<RewardCollectionUpgrade, ShopSprayView, ShopSprayView.Factory>()
				.FromPrefab(_shopSprayItem);
			Container
				.BindFactory<System.Collections.Generic.IEnumerable<Sword>, ShopRandomSword, ShopRandomSword.Factory>()
				.FromPrefab(_randomSword);

			// ShopRandomSword instances receive this carousel through their Construct method.
			Container.BindInstance(_randomSwordCarousel);
		}
	}
}
