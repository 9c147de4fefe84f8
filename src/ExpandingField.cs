/*
 * Switches a field between a minimum width and its authored width with a size tween on click or
 * deselect, but only while its input text is empty. Start records the authored rect as the
 * expanded size. It then sets the pivot and minimum anchor to the top-right corner and shrinks the
 * field to _minwidth, so changes in width keep its right edge fixed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ExpandingField : MonoBehaviour, IPointerClickHandler, IDeselectHandler
{
    [SerializeField]
    private float _minwidth;

    [SerializeField]
    private TMP_InputField _textInputField;

    private RectTransform _rectTransform;

    private Vector2 _expandedSize;

    private Vector2 _defaultSize;

    // Use this for initialization
    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();

        _expandedSize = new Vector2(_rectTransform.rect.width, _rectTransform.rect.height);
        _defaultSize = new Vector2(_minwidth, _rectTransform.rect.height);

        _rectTransform.pivot = Vector2.one;
        _rectTransform.anchorMin = Vector2.one;
        _rectTransform.sizeDelta = _defaultSize;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Tween();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Tween();
    }

    private void Tween()
    {
        if (_textInputField.text.Length > 0)
            return;

        // This is true when the current width rounds to the expanded width, so the field
        // collapses. Any other width, including one partway through a tween, expands it. For
        // example, 299.6 rounds to 300 and matches an expanded width of 300.
        var isDefaultSize = Mathf.Round(_rectTransform.sizeDelta.x) == Mathf.Round(_expandedSize.x);
        var toSize = isDefaultSize ? _defaultSize : _expandedSize;

        _rectTransform.DOSizeDelta(toSize, 0.5f).SetEase(Ease.OutBack);
    }
}
