/*
 * Lets the player pick up to two swords for an adventure job and returns the choice through a
 * promise. SelectSwords rebuilds the grid, clears the selection and returns a fresh promise. Each
 * SelectSword toggle refreshes which items are active, whether the start button is enabled and the
 * timer's shortened duration. ConfirmSelection resolves with the chosen swords and CancelSelection
 * with an empty array; both hide the main view's overlays.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Content;
using Common.User;
using SeldeTra.ShopApp;
using CalvaVan.SeldeTra.SwordCollectionApp;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ForHireApp
{
    public class SwordSelectionView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _swordGrid;

        [SerializeField]
        private Button _startButton;

        [SerializeField]
        private TimerView _timer;

        private float _timeSpan;

        /// <summary>
        /// Each level of a selected sword removes 5% of the job duration.
        /// </summary>
        private readonly float percentageMultiplier = 0.05f;

        private SwordSelectionItem.Factory _swordSelectFactory;

        private List<SwordSelectionItem> _swordItems;

        private List<SwordSelectionItem> _selectedSwordsList;

        private SwordAppController _swordAppController;

        private ForHireMainView _mainView;

        private AdventureJob _job;

        private Promise<Sword[]> _swordPromise;
        private PlayerController _playerController;
        private AdventureJobsSwordSelectPageViewedSignal.Trigger _adventureJobsSwordSelectPageViewedTrigger;

        [Inject]
        private void Construct(SwordSelectionItem.Factory swordSelectFactory, ForHireMainView mainView, SwordAppController swordAppController, 
                               PlayerController playerController, AdventureJobsSwordSelectPageViewedSignal.Trigger adventureJobsSwordSelectPageViewedTrigger)
        {
            _mainView = mainView;
            _swordSelectFactory = swordSelectFactory;
            _swordAppController = swordAppController;
            _playerController = playerController;
            _adventureJobsSwordSelectPageViewedTrigger = adventureJobsSwordSelectPageViewedTrigger;
        }

        /// <summary>
        /// Must be called before SelectSword, ConfirmSelection or CancelSelection, since it creates
        /// the list, items and promise they use. The page-viewed signal fires on every call.
        /// </summary>
        public IPromise<Sword[]> SelectSwords(AdventureJob job)
        {
            _swordPromise = new Promise<Sword[]>();
            _selectedSwordsList = new List<SwordSelectionItem>();
            _job = job;
            InstantiateSwords();
            SetElementsActive();
            CalculateTimeReduction();
            _adventureJobsSwordSelectPageViewedTrigger.Fire();
            return _swordPromise;
        }

        public bool SelectSword(SwordSelectionItem swordItem)
        {
            // Adds only an unselected item while fewer than two are chosen. Otherwise it calls
            // Remove: a selected item is deselected, and a third unselected pick is a no-op that
            // returns false.
            var added = !_selectedSwordsList.Contains(swordItem) && _selectedSwordsList.Count < 2;
            if (added)
                _selectedSwordsList.Add(swordItem);
            else
                _selectedSwordsList.Remove(swordItem);
            SetElementsActive();
            CalculateTimeReduction();
            return added;
        }

        public void ConfirmSelection()
        {
            Sword[] swords = _selectedSwordsList.Select(s => s.Sword).ToArray();
            _swordPromise.Resolve(swords);
            _mainView.HideOverlays();
        }

        public void CancelSelection()
        {
            _swordPromise.Resolve(new Sword[0]);
            _mainView.HideOverlays();
        }

        private void InstantiateSwords()
        {
            _swordGrid.DestroyAllChildren();

            // Asks for six swords for the job. Sponsored ones come first, and within each group
            // the player's higher-level swords come first.
            IOrderedEnumerable<Sword> swords = _swordAppController.GetAdventureJobSwords(_job.Id, 6)
                                                                  .OrderByDescending(s => s.IsSponsorShipActive)
                                                                  .ThenByDescending(s => _playerController.GetLevelOfSword(s.Id));

            _swordItems = new List<SwordSelectionItem>();
            foreach (Sword sword in swords)
            {
                var item = _swordSelectFactory.Create(sword);
                // Passing false keeps the item's local layout values instead of preserving its
                // world position under the grid.
                item.transform.SetParent(_swordGrid, false);
                _swordItems.Add(item);
            }
        }

        private void CalculateTimeReduction()
        {
            // Example: levels 3 and 4 give 1 − 0.15 − 0.20 = 0.65, so a 100-second job shows 65
            // seconds. No selection shows the full duration.
            _timeSpan = 1f;
            foreach (SwordSelectionItem swordItem in _selectedSwordsList)
            {
                _timeSpan -= swordItem.Level * percentageMultiplier;
            }

            _timer.SetTimeState(_job.Duration * _timeSpan);
        }

        private void SetElementsActive()
        {
            // With two chosen, the start button is enabled and every unchosen item is deactivated.
            // Below two, all items stay active.
            bool startActive = _selectedSwordsList.Count == 2;
            _startButton.interactable = startActive;
            foreach (SwordSelectionItem swordItem in _swordItems)
            {
                swordItem.SetActive(!startActive || _selectedSwordsList.Contains(swordItem));
            }
        }
    }
}
