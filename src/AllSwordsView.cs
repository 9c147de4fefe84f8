/*
 * Moves a content rect by dragging, keeps it gliding with decaying speed after release, pushes it
 * along z while it moves fast, and snaps it to a grid of Diameter once it slows down. The drag
 * handlers store the frame's movement in _delta. LateUpdate turns _delta into a smoothed velocity
 * while dragging, applies damped velocity after release, and calls Snap once speed falls to
 * _minVelocity. Update moves z toward a depth that grows with speed. Every snap tween is tagged
 * with this component as its id, so OnEnable, OnBeginDrag and SnapToSword can kill it, and SnapTo
 * can tell that one is already running.
 */
using DG.Tweening;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Temple.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AllSwordsView : UIBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public float Diameter;

    [SerializeField]
    private RectTransform _content;

    [SerializeField]
    private float _minVelocity;

    [SerializeField]
    private float _maxDistance;

    [SerializeField]
    private float _velocityZoomDamping;

    [SerializeField]
    [Space(20)]
    private float _damping;

    [SerializeField]
    private bool _useSnapping;

    [SerializeField]
    private float _snapSpeed;
    
    private Vector2 _delta;

    private Vector2 _velocity;

    private Canvas _canvas;

    private bool _isDragging;

    protected override void Start()
    {
        base.Start();

        _canvas = GetComponentInParent<Canvas>();

        _content.sizeDelta = new Vector2(Diameter, Diameter);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Snap does nothing while z is negative, so starting far back on z holds off snapping
        // until UpdateZoomPosition has brought z up.
        _content.SetLocalPositionZ(-2500f);
        _velocity = Vector2.zero;

        DOTween.Kill(this);
    }

    private void Update()
    {
        UpdateZoomPosition();
    }

    private void LateUpdate()
    {
        var deltaTime = Time.unscaledDeltaTime;

        if (_isDragging)
        {
            // Velocity moves a fraction of the way toward this frame's speed rather than jumping
            // to it. At 60 fps, deltaTime is about 0.0167 and the factor is about 0.13. Resetting
            // _delta afterwards means a frame with no drag event adds zero speed, so holding the
            // finger still lets velocity fall off.
            _velocity = Vector2.Lerp(_velocity, _delta / deltaTime, deltaTime * 8);
            _delta = Vector2.zero;
        }
        else if (_velocity.magnitude > _minVelocity)
        {
            // Raising _damping to the power deltaTime keeps the decay independent of frame rate:
            // _damping is the share of speed kept per second. With 0.1, speed drops to a tenth
            // after one second at any frame rate.
            _velocity *= Mathf.Pow(_damping, deltaTime);

            _content.localPosition += (Vector3)(_velocity * deltaTime);
        }
        else
        {
            Snap();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        DOTween.Kill(this);

        _delta = Vector3.zero;
        _velocity = Vector3.zero;
        _isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer delta is in screen pixels. Dividing by the canvas scale factor converts it
        // to the content's local units.
        _delta = eventData.delta / _canvas.scaleFactor;

        _content.localPosition += (Vector3)_delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _isDragging = false;
    }

    public void FocusOnSword(AllSwordsItemView sword)
    {
        var snapPosition = GetSwordSnapPosition(sword);
        _content.localPosition = snapPosition;
    }

    public void SnapToSword(AllSwordsItemView sword)
    {
        var snapPosition = GetSwordSnapPosition(sword);

        // A chosen sword replaces a snap still running, which SnapTo would otherwise keep.
        DOTween.Kill(this);
        SnapTo(snapPosition);
    }

    public void SnapTo(Vector3 localPosition)
    {
        // Snap runs every frame while velocity stays low, so this check stops each of those calls
        // from restarting a tween that is already running.
        if (DOTween.IsTweening(this))
        {
            return;
        }

        _velocity = Vector3.zero;
        _isDragging = false;

        // With SetSpeedBased, _snapSpeed is a speed in units per second, not a duration, so short
        // snaps finish sooner than long ones.
        _content.transform.DOLocalMove(localPosition, _snapSpeed)
            .SetSpeedBased()
            .SetEase(Ease.OutQuint)
            .SetId(this);
    }

    private Vector3 GetSwordSnapPosition(AllSwordsItemView sword)
    {
        // The content has to move opposite to the sword's snapped offset, so the result is
        // negated.
        var swordUnitPosition = sword.transform.localPosition.SnapTo(Diameter);
        return -swordUnitPosition;
    }

    private void Snap()
    {
        if (!_useSnapping
            || _velocity.magnitude > _minVelocity
            || _isDragging)
        {
            return;
        }

        if (_content.localPosition.z < 0)
        {
            return;
        }

        var unitPosition = _content.localPosition.SnapTo(Diameter);

        SnapTo(unitPosition);
    }

    private void UpdateZoomPosition()
    {
        var targetPos = _content.localPosition;
        // Mathf.Lerp clamps the factor to 0..1. A speed of 500 gives half of _maxDistance, and
        // 1000 or more gives all of it.
        targetPos.z = Mathf.Lerp(0, _maxDistance, _velocity.magnitude / 1000);

        if (_isDragging)
        {
            // While dragging, z can only rise toward the target, so the zoom does not fall back
            // when the finger pauses.
            targetPos.z = Mathf.Max(targetPos.z, _content.localPosition.z);
        }

        // The target keeps the current x and y, so only z changes. The lerp eases z toward its
        // target over several frames.
        _content.localPosition = Vector3.Lerp(_content.localPosition, targetPos, _velocityZoomDamping * Time.unscaledDeltaTime);
    }
}
