/*
 * Draws the current step of a job: a localized step label, the task hint, the objective icons, and
 * a row of progress dots rebuilt on each SetProgress call. PlayerJobItemView calls SetProgress
 * with the handled task count. Each ProgressDot decides from its index and that count whether it
 * is done, current or pending. Objective icons come from the controller's active job rather than
 * from the job argument.
 */
using Common.Content;
using DG.Tweening;
using Localization;
using GalnoRex.Content;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Shows progress of main mission line in this progress bar
    /// Instantiates main mission line every time
    /// </summary>
    public class PlayerJobProgressPanel : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TMP_Text _stepText;
        [SerializeField]
        private TMPro.TMP_Text _stepDescriptionText;

        [SerializeField]
        private RectTransform _progressPanel;
        [SerializeField]
        private RectTransform _stepPanel;

        [Header("Objectives")]
        [SerializeField]
        private StepObjectiveView _sceneObjective;
        [SerializeField]
        private StepActionView _actionObjective;

        [Header("Progress Prefabs")]
        [SerializeField]
        private RectTransform _progressStartPrefab;
        [SerializeField]
        private Slider _progressBarPrefab;
        [SerializeField]
        private ProgressDot _progressDotPrefab;
        [SerializeField]
        private ProgressDot _progressRewardPrefab;

        [Inject]
        private PlayerJobController _playerJobController;

        [Inject]
        private Localizer _localizer;

        public void SetProgress(PlayerJob job, int currentTask)
        {
            var size = job.TotalTasks;
            // The step is one-based and clamped to the task count: with 3 tasks, 0 shows 1, and 3
            // or more shows 3.
            var step = Mathf.Clamp(currentTask + 1, 1, size).ToString("0");
            if (_stepText != null)
            {
                _stepText.text = _localizer["forhire_label_job_step"].WithParam("step", step);
            }

            if (_stepDescriptionText != null)
            {
                // Once the count has passed the task list, the reward prompt replaces the hint.
                if (currentTask < job.Tasks.Count)
                {
                    _stepDescriptionText.text = job.Tasks[currentTask].hint;
                }
                else
                {
                    _stepDescriptionText.text = _localizer["forhire_step_collect_reward"];
                }
            }

            // The action objective shows only while a task remains.
            SetObjectives((currentTask < job.Tasks.Count));

            // Instantiate progress bars

            _progressPanel.DestroyAllChildren();

            // instantiate starting point that the progress bar extends from
            var startingPoint = Instantiate(_progressStartPrefab);
            startingPoint.transform.SetParent(_progressPanel.transform, false);
            

            // Each task adds a bar and then its dot, so every bar sits before its dot; the dot
            // animates its bar when its index equals currentTask. With 3 tasks, the panel holds
            // the start marker, three bar and dot pairs, then the reward pair: nine children in
            // all.
            for (int i = 0; i < size; i++)
            {
                var bar = Instantiate(_progressBarPrefab);
                var progressDot = Instantiate(_progressDotPrefab);
                progressDot.Init(i, currentTask, bar);

                bar.transform.SetParent(_progressPanel.transform, false);
                progressDot.transform.SetParent(_progressPanel.transform, false);
            }
            

            // instantiate reward container
            var rewardBar = Instantiate(_progressBarPrefab);
            rewardBar.transform.SetParent(_progressPanel.transform, false);
            var rewardProgressPoint = Instantiate(_progressRewardPrefab);
            rewardProgressPoint.transform.SetParent(_progressPanel.transform, false);
            // The reward dot gets index size, so it becomes the current dot once all tasks are
            // handled.
            rewardProgressPoint.Init(size, currentTask, rewardBar);
        }

        public void SetObjectives()
        {
            Debug.Log("Call from ui?");
            SetObjectives(true);
        }

        private void SetObjectives(bool showActiveTask)
        {
            // With no active job, the objective views are left unchanged.
            if (_playerJobController.IsAnyJobActive() == false)
            {
                return;
            }

            _sceneObjective.Init(_playerJobController.GetActiveSeldeTraettings().Icon);
            _actionObjective.gameObject.SetActive(showActiveTask);

            if (showActiveTask)
            {
                _actionObjective.SetTask(_playerJobController.GetActiveTask());
            }
        }
    }
}
