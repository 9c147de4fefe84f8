using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PageSystem
{
    /// <summary>
    /// Header that slides up out of view while one of its lists scrolls down, and back in when a
    /// list scrolls up or ShowHeader is called.
    /// </summary>
    public class CollapsingHeader : MonoBehaviour
    {
        [SerializeField] private ScrollRect[] _scrollRects;
        [SerializeField] private float _duration = 0.25f;

        private RectTransform _rectTransform;
        private Vector2 _shownPosition;
        private Vector2 _lastScrollPosition;
        private bool _isShown = true;

        private void Awake()
        {
            _rectTransform = transform as RectTransform;
            _shownPosition = _rectTransform.anchoredPosition;
        }

        private void OnEnable()
        {
            foreach (var scrollRect in _scrollRects)
                scrollRect.onValueChanged.AddListener(HandleScroll);
        }

        private void OnDisable()
        {
            foreach (var scrollRect in _scrollRects)
                scrollRect.onValueChanged.RemoveListener(HandleScroll);
        }

        public void ShowHeader()
        {
            SetShown(true);
        }

        /// <summary>
        /// A normalized y that drops means the list moved down towards its end.
        /// </summary>
        private void HandleScroll(Vector2 position)
        {
            SetShown(position.y >= _lastScrollPosition.y);
            _lastScrollPosition = position;
        }

        private void SetShown(bool shown)
        {
            if (_isShown == shown)
                return;
            _isShown = shown;
            DOTween.Kill(this);
            var position = shown ? _shownPosition : _shownPosition + new Vector2(0f, _rectTransform.rect.height);
            _rectTransform.DOAnchorPos(position, _duration).SetId(this);
        }
    }
}
