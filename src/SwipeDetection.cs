/*
 * Detects swipes on a UI element from drag events. Timing starts only while SwipeEnabled is set,
 * and an optional preview transform follows the scaled drag. On release, the scaled pointer
 * displacement is classified into a direction and raised through OnSwipe and the left/right
 * events. The preview then tweens back to its start, and an overruling button, disabled while
 * dragging, is re-enabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;


[Serializable]
public class SwipeEvent : UnityEvent<MoveDirection>
{
}

public class SwipeDetection : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{
	public RectTransform _previewTransform;
	public bool SwipeEnabled = true;

    private bool _potentiallyDragging;
    private float _potentialDragStartTime;

	[SerializeField] private Vector2 _swipeMovementScale = Vector3.one;

	private float _minDist = 1.2f;
	private float _maxTime = 0.8f;

	private Vector2 _previewOriginalPos;

	public SwipeEvent OnSwipe;
    public UnityEvent OnSwipeLeft;
    public UnityEvent OnSwipeRight;

	[SerializeField, Tooltip("The button is overruled by this control")]
    private UnityEngine.UI.Button _button;
    public Button.ButtonClickedEvent OnClick;

    private void OnEnable()
    {
        if (_button != null)
        {
            // Replaces the button's click event with this component's OnClick, so listeners wired
            // on the button itself no longer fire.
            _button.onClick = OnClick;
        }
    }

	// Use this for initialization
	void Start () {
		// The distance threshold is converted once here, and OnEndDrag compares the converted
		// value with screen-space deltas.
		_minDist = ResolutionUtils.CmToPixels(_minDist);

		if (_previewTransform != null)
		{
			_previewOriginalPos = _previewTransform.anchoredPosition;
		}
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (_potentiallyDragging == true) {
			
			Vector2 delta = Vector2.Scale(eventData.position - eventData.pressPosition, _swipeMovementScale);
			float dist = delta.magnitude;
			float time = Time.time - _potentialDragStartTime;

            // Example: on a 1080-wide screen, a horizontal drag over 270 px counts however slow it
            // was; otherwise it must exceed _minDist in under 0.8 s.
            if ((dist > _minDist && time < _maxTime) || Mathf.Abs(delta.x) > Screen.width * 0.25f) {
				// The larger axis decides the direction, and equal magnitudes fall to the vertical
				// branch.
				MoveDirection swipeDirection = Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? delta.x > 0 ? MoveDirection.Right : MoveDirection.Left : (delta.y > 0 ? MoveDirection.Up : MoveDirection.Down);

                if (swipeDirection == MoveDirection.Left) OnSwipeLeft.Invoke();
                else if (swipeDirection == MoveDirection.Right) OnSwipeRight.Invoke();

                OnSwipe.Invoke(swipeDirection);
			}
		}

		this._potentiallyDragging = false;

		// Reset preview position
		if (_previewTransform != null) {

			DOTween.Complete(this);
			_previewTransform.DOAnchorPos(_previewOriginalPos, 0.2f).SetId(this);
		}

		SetButtonEnabled(true);
	}

    public void OnInitializePotentialDrag(PointerEventData eventData) {
        if (!SwipeEnabled) return;
        _potentiallyDragging = true;
        _potentialDragStartTime = Time.time;
    }

	public void OnDrag(PointerEventData eventData)
	{
		if (_potentiallyDragging && _previewTransform != null)
		{
			_previewTransform.anchoredPosition += Vector2.Scale (eventData.delta, _swipeMovementScale);
		}

		SetButtonEnabled(false);
	}

	private void SetButtonEnabled(bool value)
	{
		if (_button == null) return;

		_button.interactable = value;
	}
}
