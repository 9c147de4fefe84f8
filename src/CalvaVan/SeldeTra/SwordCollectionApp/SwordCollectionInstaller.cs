/*
 * Registers the sword collection app's scene objects and prefab factories with the Zenject
 * container so views in this app can be injected. The main view and image controller are bound as
 * the existing scene instances. Every other entry binds a factory that instantiates the given
 * prefab, and the types listed before the view type are the arguments its Create call takes.
 */
using Common.Content;
using SeldeTra.Achievements;
using SeldeTra.VideosApp;
using Zenject;
using GalnoRex.Content;
using UnityEngine;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class SwordCollectionInstaller : MonoInstaller
	{
		[SerializeField]
		private SwordCollectionMainView _mainView;
		
		[SerializeField]
		private SwordCollectionImageController _swordCollectionController;
		
		[SerializeField]
		private OwnedSwordView _ownedSwordView;

		[SerializeField]
		private AllSwordsItemView _allSwordItemView;

		[SerializeField]
		private EpisodeListItemView _episodeListItem;
		
		[SerializeField]
		private EpisodeReward _episodeReward;

		[SerializeField]
		private AchievementItemView _achievement;

		[SerializeField]
		private RelatedGameView _game;

		[SerializeField]
		private global::SeldeTra.ContactsApp.ContactRelatedView _contactRelatedView;

		public override void InstallBindings()
		{
			// Binding the serialized instances means anything injecting SwordCollectionMainView or
			// the image controller gets these exact scene objects.
			Container.BindInstance(_mainView);
			Container.BindInstance(_swordCollectionController);
			
			// OwnedSwordView.Factory.Create takes a Sword, and SwordDetailView uses it to build
			// the sword shown on the detail page.
			Container.BindFactory<Sword, OwnedSwordView, OwnedSwordView.Factory>()
					 .FromPrefab(_ownedSwordView);
			
			// Takes no arguments, so any item data has to be supplied after creation.
			Container.BindFactory<AllSwordsItemView, AllSwordsItemView.Factory>()
					 .FromPrefab(_allSwordItemView);
			
			Container.BindFactory<EpisodeVideo, EpisodeListItemView, EpisodeListItemView.Factory>()
					 .FromPrefab(_episodeListItem);
			
			// Create takes a uint and a RewardCombination, in that order.
			Container.BindFactory<uint, GalnoRex.Content.VideoVO.RewardCombination, EpisodeReward, EpisodeReward.Factory>()
					 .FromPrefab(_episodeReward);

			Container.BindFactory<Achievement, AchievementItemView, AchievementItemView.Factory>()
					 .FromPrefab(_achievement);

			Container.BindFactory<Game, RelatedGameView, RelatedGameView.Factory>()
					 .FromPrefab(_game);
			
			// The contact view type lives in the global SeldeTra namespace, and the global::
			// prefix stops it resolving against CalvaVan.SeldeTra.
			Container.BindFactory<Character, global::SeldeTra.ContactsApp.ContactRelatedView, global::SeldeTra.ContactsApp.ContactRelatedView.Factory>()
					 .FromPrefab(_contactRelatedView);
		}
	}
}
