/*
 * Lists the games related to a sword as tiles under _content, and hides the whole panel when the
 * sword has none.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using UnityEngine;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class RelatedGamesListView : MonoBehaviour
	{
		[SerializeField] private RectTransform _content;
		private RelatedGameView.Factory _gameFactory;
		private GamesRepository _gamesRepository;

		[Inject]
		private void Construct(RelatedGameView.Factory gameFactory, GamesRepository gamesRepository)
		{
			_gameFactory = gameFactory;
			_gamesRepository = gamesRepository;
		}

		public void SetSword(Sword sword)
		{
			IEnumerable<uint> gameIds = sword.RelatedGames;
			// Only rebuilds when there is something to show; otherwise the object is deactivated
			// and the old tiles are left in place.
			if (gameIds.Any())
			{
				gameObject.SetActive(true);
				// Clears the previous sword's tiles before creating new ones, so the tiles don't
				// stack.
				_content.DestroyAllChildren();
				foreach (uint id in gameIds)
				{
					var game = _gamesRepository.GetGameWithId(id);
					var view = _gameFactory.Create(game);
					view.transform.SetParent(_content, false);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
