using System;
using DG.Tweening;
using UnityEngine;

namespace CalvaVan.UI
{
    /// <summary>
    /// Inspector settings for a page's show or hide animation: a move by an offset and a scale,
    /// played together. With From the page starts offset and scaled and returns to where it is.
    /// </summary>
    [Serializable]
    public class PageTweenSettings
    {
        [SerializeField] private bool _from;
        [SerializeField] private Vector2 _offset;
        [SerializeField] private Vector3 _scale = Vector3.one;
        [SerializeField] private float _duration = 0.3f;
        [SerializeField] private Ease _ease = Ease.OutQuad;

        /// <summary>
        /// The tween is returned paused, so the caller can tag it before calling Play.
        /// </summary>
        public Tween GetTween(RectTransform target)
        {
            var move = target.DOAnchorPos(target.anchoredPosition + _offset, _duration).SetEase(_ease);
            var scale = target.DOScale(_scale, _duration).SetEase(_ease);
            if (_from)
            {
                move.From();
                scale.From();
            }
            return DOTween.Sequence().Join(move).Join(scale).Pause();
        }
    }
}
