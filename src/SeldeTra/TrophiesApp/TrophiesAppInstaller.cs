/*
 * Binds the trophies app's main view instance and a factory that creates a TrophyView prefab from
 * a Trophy.
 */
using Common.Content;
using Common.Signals;
using Common.Repositories;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace SeldeTra.TrophiesApp
{
	public class TrophiesAppInstaller : MonoInstaller
	{
		[SerializeField]
		private TrophiesMainView _mainView;

		[SerializeField]
		private TrophyView _trophy;
		
		public override void InstallBindings()
		{
			Container.BindInstance(_mainView);
			
			Container.BindFactory<Trophy, TrophyView, TrophyView.Factory>()
			         .FromPrefab(_trophy);
		}
	}
}
