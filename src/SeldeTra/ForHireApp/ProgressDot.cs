using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Represents a step in the mainmission line.
    /// When active, shows the active sprite with a pop once its bar has filled
    /// When complete, shows the completed sprite
    /// When inactive, shows the inactive sprite
    /// </summary>
    public class ProgressDot : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _numberText;
        [SerializeField]
        private Image _dotImage;

        [SerializeField]
        private Sprite _inactiveSprite;
        [SerializeField]
        private Sprite _activeSprite;
        [SerializeField]
        private Sprite _completedSprite;

        /// <summary>
        /// Inits based on the number of the dot in relation ot the current task
        /// </summary>
        /// <param name="number">Which number this dot is in the list</param>
        /// <param name="step">Which step this job is at. Remember, step 0 is image 1</param>
        public void Init(int number, int step, Slider bar)
        {
            if (_numberText != null)
            {
                _numberText.text = (number + 1).ToString();
                _numberText.enabled = step <= number;

                if (_numberText.enabled)
                {
                    _numberText.rectTransform.SetPositionY(step < number ? 2.4f : 5.9f);
                }
            }

            
            if (step == number)
            {
                bar.value = 0;
                bar.DOValue(1f, 1f)
                    .SetEase(Ease.InBack)
                    .SetDelay(0.3f)
                    .OnComplete(() => UpdateImage(number, step, true))
                    .SetId(this);
            }
            else
            {
                bar.value = step > number ? 1 : 0;
                UpdateImage(number, step, false);
            }
        }

        private void UpdateImage(int number, int step, bool pop)
        {
           
            _dotImage.sprite = step > number ?
                _completedSprite :
                (step == number ?
                    _activeSprite :
                    _inactiveSprite);

            _dotImage.SetNativeSize();

            if (pop)
            {
                // Scale is reset before the punch, so a repeated pop does not build on an earlier
                // one.
                _dotImage.rectTransform.localScale = Vector3.one;
                _dotImage.rectTransform
                    .DOPunchScale(new Vector3(-0.2f, 0.5f, 0), 0.3f, 10, 1)
                    .SetId(this);
            }
        }

        private void OnDestroy()
        {

            DOTween.Kill(this);
        }
    }
}
