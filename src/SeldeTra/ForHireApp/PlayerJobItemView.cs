/*
 * Shows one job as a collapsible card whose content mask height animates between four pages: not
 * started, in progress, finished but not collected, and collected. Zenject builds it through
 * Factory with a PlayerJob. Construct fills the portrait and reward slots and subscribes to
 * ContentUpdatedSignal until OnDestroy. Start, content updates and the start and stop actions end
 * in UpdateState, which reads the job's status from PlayerJobController; collecting goes straight
 * to SwitchJobPage. For the two unfinished pages, SwitchJobPage first collapses the mask to zero
 * height. ShowJobPage then swaps the visible rect and grows the mask back to that rect's height.
 */
using System;
using DG.Tweening;
using Common.Content;
using Common.Download;
using Common.Repositories;
using Common.User;
using SeldeTra.DailyRewardApp;
using SeldeTra.Tutorial;
using GalnoRex.Content;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace SeldeTra.ForHireApp
{
    public class PlayerJobItemView : MonoBehaviour
    {
        [SerializeField]
        private Ease _closeEasing;

        [SerializeField]
        private Ease _extendEasing;

        [SerializeField]
        private float _closeDuration = 0.6f;

        [SerializeField]
        private float _extendDuration = 0.2f;

        /// <summary>
        /// Each page has its own rect, and that rect's current height is the target height of the
        /// content mask when the page is shown.
        /// </summary>
        [SerializeField]
        private RectTransform _inactiveRect;
        [SerializeField]
        private RectTransform _activeRect;
        [SerializeField]
        private RectTransform _completedRect;
        [SerializeField]
        private RectTransform _collectedRect;

        [SerializeField] private GameObject _reward;

        [SerializeField]
        private GameObject _activeBanner;
        [SerializeField]
        private GameObject _completedBanner;

        [SerializeField]
        private GameObject _stopButton;

        /// <summary>
        /// Its preferredHeight is what the collapse and extend tweens animate, so it decides how
        /// much of the card's body is visible.
        /// </summary>
        [SerializeField]
        private LayoutElement _contentMaskLayoutElement;

        [Header("General info")]
        [SerializeField]
        private TMP_Text _jobTitle;
        [SerializeField]
        private TMP_Text _jobDescription;
        [SerializeField]
        private TMP_Text _jobCompletion;
        [SerializeField]
        private RawImage _characterImage;
        [SerializeField] 
        private Button _startButton;
        
        [Header("Progress info")]
        [SerializeField]
        private PlayerJobProgressPanel _progressPanel;

        [Header("Reward info")]
        [SerializeField]
        private RectTransform _rewardPanel;
        [SerializeField]
        private GameObject _rewardContainerPrefab;
        
        [Header("Sound")]
        [SerializeField] 
        private SoundGroup _showRewardSound;
        [SerializeField]
        private SoundGroup _extendPanelSounds;
        [SerializeField]
        private SoundGroup _closePanelSounds;

        private SoundManager _soundManager;
        private ForHireMainView _mainView;
        private PlayerJob _playerJob;
        private PlayerJobController _playerJobController;
        private ContentUpdatedSignal _contentUpdatedSignal;
        
        /// <summary>
        /// Creates one container per reward in Construct, and the reward's own view is placed
        /// inside it.
        /// </summary>
        [Inject]
        private JobRewardPrefab.Factory _rewardContainer;

        [Inject]
        public void Construct(PlayerJob playerJob, ForHireMainView mainView, PlayerJobController playerJobController,
            CharacterRepository characterRepository, ImageDownloadSpinner imageDownloader,
            ContentUpdatedSignal contentUpdatedSignal,
            DailyRewardRewardFactory rewardFactory, SoundManager soundManager)
        {
            _mainView = mainView;
            _playerJob = playerJob;
            _playerJobController = playerJobController;
            _contentUpdatedSignal = contentUpdatedSignal;
            _soundManager = soundManager;

            // The portrait comes from the quest giver's character; with no such character the
            // image is hidden instead of being left empty.
            Character characterById = characterRepository.GetCharacterById(playerJob.QuestGiver);

            if (characterById != null)
            {
                imageDownloader.DownloadTo(characterById.ContactImage, _characterImage);
            }
            else
            {
                _characterImage.enabled = false;
            }

            // Clears whatever already sits in the reward panel, then adds one container per
            // reward, each holding the view that the reward factory makes for that reward.
            _rewardPanel.DestroyAllChildren();
            // init rewards
            foreach (var reward in playerJob.Rewards)
            {
                var rewardGO = _rewardContainer.Create();
                rewardGO.transform.SetParent(_rewardPanel, false);
                var rewardObject = rewardFactory.GetContentView(reward);
                rewardObject.transform.SetParent(rewardGO.transform, false);
            }

            // Stays subscribed for the card's lifetime and is removed in OnDestroy, so each
            // content update for this job re-runs UpdateState.
            _contentUpdatedSignal.Event += UpdateContent;
        }

        private void OnDestroy()
        {
            _contentUpdatedSignal.Event -= UpdateContent;
        }

        private void Start()
        {
            UpdateState();
        }

        /// <summary>
        /// The card's four visual states; ShowJobPage maps each to one rect, and Completed and
        /// RewardClaimed share the completed banner.
        /// </summary>
        private enum JobPage
        {
            Inactive,
            Active,
            Completed,
            RewardClaimed
        }
        
        /// <summary>
        /// Zenject factory that creates a card for a given PlayerJob; PlayerJobListView uses it to
        /// build the list.
        /// </summary>
        public class Factory : Factory<PlayerJob, PlayerJobItemView>
        {
        }

        public void SelectJob()
        {
            // When any job is already active, the player confirms in the main view's overlay,
            // which names that job; all active jobs are then stopped, and this job starts only
            // after the stop finishes.
            if (_playerJobController.IsAnyJobActive())
            {
                PlayerJob activeJob = _playerJobController.GetActiveJob();
                _mainView.ShowStopJobOverlay(activeJob.Name, () =>
                {
                    // stop current active job
                    _playerJobController.StopAllActiveJobs()
                        .Done(StartJob);
                });
            }
            else
            {
                // start the new job
                StartJob();
            }
        }

        public void ShowStopJobOverlay()
        {
            // Passes StopJob as the overlay's callback, so this job is stopped only through the
            // overlay.
            _mainView.ShowStopJobOverlay(_playerJob.Name, StopJob);
        }

        public void StopJob()
        {
           // UpdateState runs only after the controller's stop is done, so the page reflects the
           // stopped job.
           _playerJobController
                .StopJob(_playerJob)
                .Done(UpdateState);
        }

        public void StartJob()
        {
            // The start button stays disabled while the start request is pending, which blocks
            // repeated starts; it is re-enabled before UpdateState refreshes the page.
            _startButton.enabled = false;
            _playerJobController
                .StartJob(_playerJob)
                .Then(() => _startButton.enabled = true)
                .Done(UpdateState);
        }
        
        public void CollectRewards()
        {
           // Hides the reward and switches to the collected page right away, without waiting for
           // CompleteJob's result.
           _reward.SetActive(false);
           _playerJobController.CompleteJob(_playerJob)
                .Done();
           SwitchJobPage(JobPage.RewardClaimed);
        }

        private void ShowJobPage(JobPage page, bool skipTransition = false)
        {
            _inactiveRect.gameObject.SetActive(page == JobPage.Inactive);

            _activeBanner.SetActive(page == JobPage.Active);
            _activeRect.gameObject.SetActive(page == JobPage.Active);

            // The stop button appears only on the in-progress page, and never for tutorial jobs.
            _stopButton.SetActive(page == JobPage.Active && !_playerJob.IsTutorialJob);

            // Both finished pages keep the completed banner; only the body rect differs.
            _completedBanner.SetActive(page == JobPage.Completed || page == JobPage.RewardClaimed);
            _completedRect.gameObject.SetActive(page == JobPage.Completed);
            _collectedRect.gameObject.SetActive(page == JobPage.RewardClaimed);

            // The target height is the chosen page's rect height; for example, an active rect 180
            // high grows the mask from 0 to 180 over _extendDuration.
            float height = 0;
            switch (page)
            {
                case JobPage.Inactive:
                    height = _inactiveRect.rect.height;
                    break;
                case JobPage.Active:
                    height = _activeRect.rect.height;
                    break;
                case JobPage.Completed:
                    height = _completedRect.rect.height;
                    break;
                case JobPage.RewardClaimed:
                    height = _collectedRect.rect.height;
                    break;
            }

            if (skipTransition)
            {
                // Finished pages jump straight to their height with no animation.
                _contentMaskLayoutElement.preferredHeight = height;
                return;
            }
            
            // Stops any height tween still running on the mask, so the extend below does not fight
            // an earlier one.
            DOTween.Kill(_contentMaskLayoutElement);

            _contentMaskLayoutElement
                .DOPreferredSize(new Vector2(_contentMaskLayoutElement.preferredWidth, height), _extendDuration)
                .SetEase(_extendEasing);
        }

        private void UpdateContent(uint id)
        {
            // The signal fires for any content id; only updates for this card's job are handled.
            if (_playerJob.Id != id)
            {
                return;
            }

            UpdateState();
        }

        private void UpdateState()
        {
            _jobTitle.text = _playerJob.Name;
            _jobDescription.text = _playerJob.Description;

            var isActive = _playerJobController.IsJobActive(_playerJob);
            if (isActive)
            {
                var jobHandledCount = _playerJobController.GetJobState(_playerJob);
                
                // A job counts as finished once the handled task count reaches the total, for
                // example 3 of 3 tasks; below that, the progress panel shows the current step.
                var isJobCompleted = jobHandledCount.nr >= _playerJob.TotalTasks;
                
                if (isJobCompleted == false)
                {
                    _progressPanel.SetProgress(_playerJob, jobHandledCount.nr);
                    SwitchJobPage(JobPage.Active);
                }
                else
                {
                    SwitchJobPage(JobPage.Completed);
                    _soundManager.PlaySfx(_showRewardSound.GetClip(), 1f);
                }
                // An active or finished job moves to the top of the list, and the list's parent is
                // tweened back to local Y 0 over half a second so the card is in view.
                transform.SetSiblingIndex(0);
                transform.parent.DOLocalMoveY(0, 0.5f);
            }
            else
            {
                // Inactive jobs show the progress panel at step zero.
                _progressPanel.SetProgress(_playerJob, 0);
                SwitchJobPage(JobPage.Inactive);
            }
        }

        private void SwitchJobPage(JobPage page)
        {
            // Banners and the stop button are hidden first so they stay off during the collapse;
            // ShowJobPage turns on the ones the new page needs.
            _activeBanner.SetActive(false);
            _completedBanner.SetActive(false);
            _stopButton.SetActive(false);

            // Finished pages replace the description text with the completion text.
            _jobDescription.gameObject.SetActive(page != JobPage.Completed && page != JobPage.RewardClaimed);
            _jobCompletion.gameObject.SetActive(page == JobPage.Completed || page == JobPage.RewardClaimed);

            // A collapse still running from an earlier switch would show its page when it ends.
            DOTween.Kill(_contentMaskLayoutElement);

            // Finished pages skip the collapse and are shown at their full height at once.
            if (page == JobPage.Completed || page == JobPage.RewardClaimed)
            {
                ShowJobPage(page, true);
                return;
            }

            // Other pages first collapse the mask to zero height, and the new page is swapped in
            // only when the collapse completes. The tween's id is the mask, so a later call's Kill
            // can cancel it.
            _contentMaskLayoutElement.DOPreferredSize(new Vector2(_contentMaskLayoutElement.preferredWidth, 0), _closeDuration)
                .SetEase(_closeEasing)
                .SetId(_contentMaskLayoutElement)
                .OnComplete(() =>
                {
                   ShowJobPage(page);
                });
        }
    }
}
