/*
 * Shows the active job's scene icon and pops it from zero to full scale after a 1.25 second delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SeldeTra.ForHireApp
{
    public class StepObjectiveView : MonoBehaviour
    {
        [SerializeField] 
        private Image _image;

        public void Init(Sprite icon)
        {
            _image.sprite = icon;

            Vector3 scale = Vector3.one;
            _image.rectTransform.localScale = Vector3.zero;
            _image.rectTransform
                .DOScale(scale, 0.25f)
                .SetDelay(1.25f)
                .SetEase(Ease.OutBack);
        }
    }
}
