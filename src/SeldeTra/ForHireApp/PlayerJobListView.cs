/*
 * Builds the For Hire job list by destroying the old cards and creating one PlayerJobItemView per
 * selected job through its factory. Until the tutorial job is done, only tutorial jobs are listed;
 * after that, SelectJobs picks up to five valid jobs in display order. The list rebuilds on Start
 * and on every PlayerJobsUpdatedSignal while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Common.Repositories;
using Common.Signals;
using DG.Tweening;
using Localization;
using SeldeTra.Tutorial;
using UnityEngine;
using Zenject;
using PlayerJob = Common.Content.PlayerJob;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Used to display a list of PlayerJobs available to the current user.
    /// </summary>
    public class PlayerJobListView : MonoBehaviour
    {
        [SerializeField] private Transform _playerJobsParent;

        private PlayerJobRepository _playerJobRepository;
        private PlayerJobItemView.Factory _playerJobFactory;
        private PlayerJobItemView _currentPlayerJob;
        private PlayerJobsUpdatedSignal _playerJobsUpdatedSignal;
        /// <summary>
        /// The cap on listed jobs in the normal list; the tutorial list is not limited by it.
        /// </summary>
        private readonly int _maxListItemAmount = 5;
        private PlayerJobController _playerJobController;
        private TutorialController _tutorialController;

        [Inject]
        private void Construct(TutorialController tutorialController, PlayerJobRepository playerJobRepository, PlayerJobController playerJobController,
            PlayerJobItemView.Factory playerJobFactory,
            PlayerJobsUpdatedSignal playerJobsUpdatedSignal)
        {
            _playerJobRepository = playerJobRepository;
            _playerJobFactory = playerJobFactory;
            _playerJobsUpdatedSignal = playerJobsUpdatedSignal;
            _playerJobController = playerJobController;
            _tutorialController = tutorialController;
        }

        private void OnEnable()
        {
            _playerJobsUpdatedSignal.Event += UpdateJobList;
        }

        private void OnDisable()
        {
            _playerJobsUpdatedSignal.Event -= UpdateJobList;
        }

        private void Start()
        {
            UpdateJobList();
        }

        private void UpdateJobList()
        {
            _playerJobsParent.DestroyAllChildren();


            // Tutorial jobs are listed while HasCompletedTutorialJob is false. Either sequence is
            // lazy and is only evaluated by the loop below, so job states are read at that point.
            var jobsEnumerable = _tutorialController.HasCompletedTutorialJob ? 
                SelectJobs() : 
                SelectTutorialJobs();

            foreach (var playerJob in jobsEnumerable)
            {
                var list = _playerJobFactory.Create(playerJob);
                list.transform.SetParent(_playerJobsParent, false);
            }

            // Scrolls the list container back to local Y 0 over half a second after each rebuild.
            _playerJobsParent.DOLocalMoveY(0, 0.5f)
                .SetEase(Ease.InOutSine);
        }

        /// <summary>
        /// Select up to _maxListItemAmount to display in the view
        /// Active jobs always come first, insure Sort Index is a range with no overlap between each job type
        /// </summary>
        private IEnumerable<PlayerJob> SelectJobs()
        {
            // Active jobs sort first, because true orders after false and the order is descending.
            // Completed jobs get int.MaxValue, so they fall behind every unfinished job. Example:
            // an active job, an inactive job with SortIndex 2 and a completed job with SortIndex 1
            // are listed in that order.
            var _unfinishedJobs = _playerJobRepository
                .GetAllPlayerJobs()
                .Where(job=>job.IsValid)
                .OrderByDescending(j => _playerJobController.IsJobActive(j))
                .ThenBy(j => _playerJobController.IsJobCompleted(j) ? int.MaxValue : j.SortIndex)
                .ThenBy(j => j.SessionCompleteTime)
                .ThenBy(j => j.SortFudge)
                .Take(_maxListItemAmount);
            return _unfinishedJobs;
        }

        private IEnumerable<PlayerJob> SelectTutorialJobs()
        {
            // Returns every tutorial job, with no IsValid filter and no cap.
            return _playerJobRepository
                .GetAllPlayerJobs()
                .Where(d => d.IsTutorialJob);
        }
    }
}
