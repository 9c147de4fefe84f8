/*
 * Acts as the For Hire screen's controller, switching between two main job-list pages and a
 * separate overlay page group that can show sword selection, a stop-job confirmation or a
 * shorten-job confirmation. Showing either list page also fires its matching "page viewed"
 * trigger. The two job overlays store a callback that runs only when the overlay is closed through
 * HideJobOverlay. The adventure-jobs tab is locked or unlocked from the count of owned swords,
 * once at Start and again whenever the player-updated signal fires.
 */
using UnityEngine;
using CalvaVan.UI;
using Zenject;
using Common.User;
using UI.PageSystem;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Common.Content;
using System.Linq;
using TMPro;
using Localization;

namespace SeldeTra.ForHireApp
{
    public class ForHireMainView : MonoBehaviour
    {
        [SerializeField] private CollapsingHeader _header;

        [SerializeField] private PageGroup _pageGroup;
        [SerializeField] private PageGroup _overlayPageGroup;

        [SerializeField, Header("Main Pages")] private Page _playerJobListPage;
        [SerializeField] private Page _adventureJobListPage;
        [SerializeField] private TabButton _adventureJobButton;

        [SerializeField, Header("Overlays Pages")] private Page _swordSelectionPage;
        [SerializeField] private Page _stopJobOverlayPage;
        [SerializeField] private Page _shortenJobOverlayPage;

        [SerializeField, Space(20)] private SwordSelectionView _swordSelectionView;

        [SerializeField] private TMP_Text _shortenJobOverlayText;
        [SerializeField] private TMP_Text _shortenJobOverlayInText;

        [SerializeField] private TMP_Text _stopJobOverlayText;


        public PlayerJobItemView ActivePlayerJob { get; set; }

        /// <summary>
        /// Callback registered by the stop or shorten overlay, run once by HideJobOverlay and then
        /// cleared; null when no job overlay is open or after HideOverlays.
        /// </summary>
        System.Action _overlayClosedAction;

        [Inject] private PlayerUpdatedSignal _playerUpdatedSignal;
        [Inject] SwordAppController _swordAppController;
        [Inject] PlayerJobsPageViewedSignal.Trigger _playerJobsPageViewedTrigger;
        [Inject] AdventureJobsPageViewedSignal.Trigger _adventureJobsPageViewedTrigger;
        [Inject] private Localizer _localizer;

        /// <summary>
        /// Calls UpdateState before subscribing, so the lock state is right on the first frame even
        /// if no player update arrives.
        /// </summary>
        private void Start()
        {
            UpdateState();
            _playerUpdatedSignal.Event += UpdateState;
        }

        /// <summary>
        /// Unsubscribes so the signal does not keep calling UpdateState on a destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            _playerUpdatedSignal.Event -= UpdateState;
        }

        public void ShowHeader()
        {
            _header.ShowHeader();
        }

        public void ShowPlayerJobList()
        {
            _pageGroup.SetCurrentPage(_playerJobListPage);
            _playerJobsPageViewedTrigger.Fire();
        }

        public void ShowAdventureJobList()
        {
            _pageGroup.SetCurrentPage(_adventureJobListPage);
            _adventureJobsPageViewedTrigger.Fire();
        }

        public void ShowSwordOverlay()
        {
            _overlayPageGroup.SetCurrentPage(_swordSelectionPage);
        }

        public void ShowStopJobOverlay(string jobTitle, System.Action closeOverlayAction)
        {
            _stopJobOverlayText.text = _localizer["forhire_description_confirm_stop_job"].WithParam("jobName", jobTitle);
            _overlayPageGroup.SetCurrentPage(_stopJobOverlayPage);
            // Replaces any callback still stored from an earlier overlay without invoking it.
            _overlayClosedAction = closeOverlayAction;
        }

        public void ShowShortenJobOverlay(float price, System.Action closeOverlayAction)
        {
            _shortenJobOverlayText.text = _localizer["forhire_button_job_shorten_with_credits"].WithParam("cost", price);
            // Holds the raw price from float.ToString, so its formatting follows the current
            // culture rather than the localized string.
            _shortenJobOverlayInText.text = price.ToString();
            _overlayPageGroup.SetCurrentPage(_shortenJobOverlayPage);
            _overlayClosedAction = closeOverlayAction;
        }

        /// <summary>
        /// Invokes the stored callback first and then clears and hides everything, so the callback
        /// runs at most once per overlay.
        /// </summary>
        public void HideJobOverlay()
        {
            if (_overlayClosedAction != null)
            {
                _overlayClosedAction();
            }
            HideOverlays();
        }

        /// <summary>
        /// Drops the stored callback without calling it, so closing through here skips the job
        /// overlay's close action.
        /// </summary>
        public void HideOverlays()
        {
            _overlayClosedAction = null;
            _overlayPageGroup.HideAll(null);
        }

        private void UpdateState()
        {
            // Locks the tab while fewer than 6 swords are owned: 5 owned locks it, 6 unlocks it.
            _adventureJobButton.IsLocked = _swordAppController.GetOwnedSwords().Count() < 6;
        }
    }
}
