/*
 * Expands a search field on select and collapses it on deselect. Each change is a DOTween sequence
 * of three joined tweens tagged with this component. Awake records the collapsed sizeDelta and
 * anchored position, and derives the expanded size from them. Deselecting also empties the input
 * text.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExpandingSearchField : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    private TMP_InputField _inputField;

    private RectTransform _rectTransform;

    private Vector2 _collapsedSize;

    private Vector2 _expandedSize;

    private Vector2 _startPos;

    private void Awake()
    {
        _rectTransform = transform as RectTransform;
        _collapsedSize = _rectTransform.sizeDelta;
        _expandedSize = _collapsedSize;
        // The expanded size keeps the height and negates the collapsed x of sizeDelta, so a
        // collapsed value of 120 becomes -120.
        _expandedSize.x = -_collapsedSize.x;
        _startPos = _rectTransform.anchoredPosition;
    }

    // Use this for initialization
    private void Start()
    {
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Joined tweens run in parallel, so the size, anchor and position all change over the same
        // 0.5 seconds. The position moves to x 0 and keeps the starting y.
        DOTween.Sequence().Join(_rectTransform.DOSizeDelta(_expandedSize, 0.5f).SetEase(Ease.OutBack))
            .Join(_rectTransform.DOAnchorX(new Vector2(0, 1), 0.5f))
            .Join(_rectTransform.DOAnchorPos(new Vector2(0, _startPos.y), 0.5f))
            .SetId(this)
            .Play();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        DOTween.Sequence().Join(_rectTransform.DOSizeDelta(_collapsedSize, 0.5f).SetEase(Ease.OutBack))
            .Join(_rectTransform.DOAnchorX(new Vector2(1, 1), 0.5f))
            .Join(_rectTransform.DOAnchorPos(_startPos, 0.5f))
            .SetId(this)
            .Play();

        // The text is cleared as soon as the collapse starts, not when it finishes.
        _inputField.text = string.Empty;
    }
}
