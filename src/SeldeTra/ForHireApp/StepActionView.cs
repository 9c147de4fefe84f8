/*
 * Shows one task's icon and label in the objective area; PlayerJobProgressPanel passes it the
 * active task.
 */
using Common.Content;
using Common.Download;
using DG.Tweening;
using GalnoRex.Content;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ForHireApp
{
    public class StepActionView : MonoBehaviour
    {
        [SerializeField]
        private RawImage _image;
        [SerializeField]
        private TMPro.TMP_Text _stepText;

        private ImageDownloadSpinner _imageDownloadSpinner;
        private PlayerJobController _playerJobController;

        [Inject]
        private void Construct(ImageDownloadSpinner imageDownloadSpinner, PlayerJobController playerJobController)
        {
            _imageDownloadSpinner = imageDownloadSpinner;
            _playerJobController = playerJobController;
        }

        public void SetTask(JobVO.Task task)
        {
            // A null task leaves the view as it was.
            if (task == null)
            {
                return;
            }

            // Only tasks with an icon update the view; otherwise the previous icon and label stay.
            // The icon pops in from zero scale after 1.5 seconds, later than the scene objective's
            // 1.25 seconds.
            if (string.IsNullOrEmpty(task.job_task_icon) == false)
            {
                _imageDownloadSpinner.DownloadTo(task.job_task_icon, _image);             
                _stepText.text = _playerJobController.GetTaskLabel(task);

                Vector3 scale = Vector3.one;
                _image.rectTransform.localScale = Vector3.zero;
                _image.rectTransform
                    .DOScale(scale, 0.25f)
                    .SetDelay(1.5f)
                    .SetEase(Ease.OutBack);
            }
        }
    }
}
