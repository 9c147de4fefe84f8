/*
 * Switches the sword collection app between its my-swords, all-swords and sword-detail pages
 * inside one page group. Construct subscribes to the launch-arguments signal, and OnDestroy
 * unsubscribes. Launches that carry a sword id open that sword's detail page. Opening a detail
 * page records the page it came from so ShowPreviousPage can return there. Swords the player has
 * not unlocked show the locked-content view instead.
 */
using Common.Repositories;
using Common.Content;
using Common.User;
using Common;
using SeldeTra;
using UnityEngine;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class SwordCollectionMainView : MonoBehaviour
	{
		[SerializeField]
		private UI.PageGroup _pageGroup;
		
		[SerializeField]
		private UI.Page _mySwordsPage;
		
		[SerializeField]
		private UI.Page _allSwordsPage;

		[SerializeField]
		private UI.Page _swordDetailPage;

		[SerializeField]
		private SwordDetailView _swordDetailView;

		[SerializeField]
		private LockedContentView _lockedContentView;

		/// <summary>
		/// Set only when a detail page opens, and null until then.
		/// </summary>
		private UI.Page _previousPage;

		private PlayerController _playerController;
		private SwordRepository _swordRepository;
		private AllSwordsPageViewedSignal.Trigger _allSwordsPageViewedTrigger;
		private MySwordsPageViewedSignal.Trigger _mySwordsPageViewedTrigger;
		private QuavaVioDidLaunchWithArgsSignal _didLaunchWithArgsSignal;
		
		[Inject]
		private void Construct(MySwordsPageViewedSignal.Trigger mySwordsPageViewedTrigger, AllSwordsPageViewedSignal.Trigger allSwordsPageViewedTrigger, PlayerController playerController, SwordRepository swordRepository, QuavaVioDidLaunchWithArgsSignal didLaunchWithArgsSignal)
		{
			_didLaunchWithArgsSignal = didLaunchWithArgsSignal;
			_didLaunchWithArgsSignal.Event += OnLoadedAppWithArgs;
			_playerController = playerController;
			_swordRepository = swordRepository;

			_allSwordsPageViewedTrigger = allSwordsPageViewedTrigger;
			_mySwordsPageViewedTrigger = mySwordsPageViewedTrigger;
		}

		private void OnDestroy()
		{
			// Removing the handler stops the signal from calling into a destroyed view.
			_didLaunchWithArgsSignal.Event -= OnLoadedAppWithArgs;
		}

		public void OnLoadedAppWithArgs(QuavaVioLaunchArgs appLaunchArgs)
		{
			// Launch arguments of any other type are ignored.
			if (appLaunchArgs is SwordAppLaunchArgs)
			{
				var swordId = (appLaunchArgs as SwordAppLaunchArgs).SwordId;
				var sword = _swordRepository.GetSwordById(swordId);

				// An id the repository cannot resolve leaves the current page as it is.
				if (sword != null)
				{
					ShowSwordDetailPage(sword);
				}
			}
		}

		public void ShowMySwords()
		{
			_pageGroup.SetCurrentPage(_mySwordsPage);
			// Fires the viewed trigger on every call, including when the page is already current.
			_mySwordsPageViewedTrigger.Fire();
		}

		public void ShowAllSwordsPage()
		{
			_pageGroup.SetCurrentPage(_allSwordsPage);
			_allSwordsPageViewedTrigger.Fire();
		}

		public void ShowSwordDetailPage(Sword sword)
		{
			if(_playerController.IsItemUnlocked(sword))
			{
				// Stored before switching pages, because afterwards CurrentPage would be the
				// detail page itself.
				_previousPage = _pageGroup.CurrentPage;
				_pageGroup.SetCurrentPage(_swordDetailPage);
				_swordDetailView.SetSword(sword);

				return;
			}

			// Locked swords do not change the page or _previousPage, and they only show the
			// sword's unlock hint.
			_lockedContentView.ShowLockedView(sword.UnlockHint);
		}
		
		public void ShowPreviousPage()
		{
			// Does nothing until a detail page has been opened once, and repeated calls keep
			// returning to the same stored page.
			if (_previousPage != null)
			{
				_pageGroup.SetCurrentPage(_previousPage);
			}
		}
	}

}
