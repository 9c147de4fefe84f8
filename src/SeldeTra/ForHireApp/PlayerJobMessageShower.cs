/*
 * Reacts to job events by flagging the job info and job hint entries in the top bar. A started job
 * only raises that notification. A completed task first plays the task's dialogues through
 * CharacterMessageController, and the notification waits until they finish.
 */
using System.Linq;
using Common.Content;
using Common.Repositories;
using HomeOverlay;
using GalnoRex.Signals;
using UnityEngine;
using Zenject;
using Dialogue = Common.Content.Dialogue;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Shows dialogues between job tasks
    /// </summary>
    public class PlayerJobMessageShower : MonoBehaviour
    {
        [SerializeField] 
        private TopBarView _topBarView;

        private JobCompletedTaskEventSignal _completedTaskSignal;
        private PlayerJobRepository _playerJobRepository;
        private JobStartedEventSignal _jobStartedSignal;
        private CharacterMessageController _characterMessageController;

        [Inject]
        private void Construct(JobCompletedTaskEventSignal completedTaskSignal, JobStartedEventSignal jobStartedSignal, PlayerJobRepository playerJobRepository, CharacterMessageController characterMessageController)
        {
            _playerJobRepository = playerJobRepository;
            _completedTaskSignal = completedTaskSignal;
            _jobStartedSignal = jobStartedSignal;
            _characterMessageController = characterMessageController;
        }

        /// <summary>
        /// The handlers are added in OnEnable and removed in OnDisable, so they are on while the
        /// object is enabled, again after each disable.
        /// </summary>
        private void OnEnable()
        {
            _completedTaskSignal.Event += HandleTaskComplete;
            _jobStartedSignal.Event += HandleJobStarted;
        }

        private void OnDisable()
        {
            _completedTaskSignal.Event -= HandleTaskComplete;
            _jobStartedSignal.Event -= HandleJobStarted;
        }

        /// <summary>
        /// The job data isn't read; any job start raises the notification.
        /// </summary>
        private void HandleJobStarted(GalnoRex.EventsResponseVO.Event.JobStartedData job)
        {
            ShowInventory();
        }

        private void HandleTaskComplete(GalnoRex.EventsResponseVO.Event.JobCompletedTaskData taskData)
        {
            var playerjob = _playerJobRepository.GetPlayerJobById(taskData.jobId);
            // Task numbers in the event are one-based: task 1 maps to index 0, and 0 or a number
            // above TotalTasks is ignored.
            var taskIndex = taskData.task - 1;

            if (taskIndex < 0 || taskIndex >= playerjob.TotalTasks)
            {
                return;
            }
            
            var task = playerjob.Tasks[taskIndex];

            // With dialogues, the notification waits until ShowDialogues' promise is done; with
            // none, it is shown at once.
            if (task.dialogues.Count > 0)
            {
                _characterMessageController.ShowDialogues(task.dialogues.Select(d => new Dialogue(d)))
                    .Done(ShowInventory);
            }
            else
            {
                ShowInventory();
            }
        }

        private void ShowInventory()
        {
            // Both flags are combined in a single notification call.
            _topBarView.ShowNotification(InventoryState.JobInfo | InventoryState.JobHint);
        }
    }
}
