using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Temple.UI
{
    /// <summary>
    /// For a ScrollRect nested in another scroller: a drag that starts along an axis this
    /// ScrollRect does not scroll is handed to the parent's drag handlers, and the ScrollRect stays
    /// still until that drag ends.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectInitialDragFilter : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private ScrollRect _scrollRect;
        private bool _routeToParent;

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            var horizontalDrag = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
            _routeToParent = horizontalDrag ? !_scrollRect.horizontal : !_scrollRect.vertical;
            if (!_routeToParent)
                return;
            _scrollRect.enabled = false;
            var parent = GetParentHandler<IBeginDragHandler>();
            if (parent != null)
                parent.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            var parent = _routeToParent ? GetParentHandler<IDragHandler>() : null;
            if (parent != null)
                parent.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_routeToParent)
                return;
            _routeToParent = false;
            _scrollRect.enabled = true;
            var parent = GetParentHandler<IEndDragHandler>();
            if (parent != null)
                parent.OnEndDrag(eventData);
        }

        private T GetParentHandler<T>() where T : class
        {
            return transform.parent != null ? transform.parent.GetComponentInParent<T>() : null;
        }
    }
}
