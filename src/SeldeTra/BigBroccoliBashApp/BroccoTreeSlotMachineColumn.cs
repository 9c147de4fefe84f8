/*
 * Scrolls the column's children down every frame, wrapping them to the top, but does nothing until
 * _isInitialized is true. In Move the column runs at _speed. Stop switches to Stopping, which
 * slows to _minSpeed and then snaps once _snapTransform crosses _snapLineY. Snap moves every child
 * by the same offset and calls OnSnap. Subclasses work through the protected fields, and
 * _snapTransform must be assigned before Stop is called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// One slot machine column. Once initialized it scrolls its children down and wraps them to the
    /// top; Stop slows it down until _snapTransform reaches the line, then snaps it there.
    /// </summary>
    public class BroccoTreeSlotMachineColumn : MonoBehaviour
    {
        public enum ColumnState
        {
            Idle,
            Move,
            Stopping,
            Snapped
        }

        [SerializeField]
        private float _itemHeight = 200f;

        [SerializeField]
        private float _speed = 2000f;

        [SerializeField]
        private float _minSpeed = 400f;

        [SerializeField]
        private float _deceleration = 1500f;

        [SerializeField]
        private float _snapLineY;

        [SerializeField]
        private float _snapDuration = 0.3f;

        protected List<Transform> _children;
        protected BroccoTreeSlotMachineItem[] _items;
        protected ColumnState _state = ColumnState.Idle;
        protected bool _isInitialized;
        protected Transform _snapTransform;

        private float _currentSpeed;

        protected virtual void Awake()
        {
            // Children are collected once here; children added later are not scrolled.
            _children = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                _children.Add(transform.GetChild(i));
            }
            // Sized to match the children but left empty.
            _items = new BroccoTreeSlotMachineItem[_children.Count];
        }

        protected virtual void Update()
        {
            if (!_isInitialized)
            {
                return;
            }

            if (_state == ColumnState.Move)
            {
                // Resetting to _speed every frame means Stopping always starts slowing from full
                // speed.
                _currentSpeed = _speed;
                MoveChildren(_currentSpeed * Time.deltaTime);
            }
            else if (_state == ColumnState.Stopping)
            {
                // At 2000, slowing by 1500 per second, the speed reaches the 400 floor after about
                // 1.07 s and then holds there.
                _currentSpeed = Mathf.Max(_minSpeed, _currentSpeed - _deceleration * Time.deltaTime);
                // Read before the move so the check below can see whether the target crossed the
                // line during this frame.
                var snapY = _snapTransform.localPosition.y;
                MoveChildren(_currentSpeed * Time.deltaTime);
                // The target came down past the line during this frame (a wrap jumps it up instead).
                if (_currentSpeed <= _minSpeed && snapY >= _snapLineY && _snapTransform.localPosition.y <= _snapLineY)
                {
                    Snap();
                }
            }
        }

        /// <summary>
        /// Slows down, then snaps _snapTransform to the line and calls OnSnap.
        /// </summary>
        protected void Stop()
        {
            _state = ColumnState.Stopping;
        }

        protected virtual void OnSnap()
        {
        }

        private void MoveChildren(float distance)
        {
            // With an item height of 200 and 5 children, the column is 1000 tall.
            var columnHeight = _itemHeight * _children.Count;
            foreach (var child in _children)
            {
                var position = child.localPosition;
                position.y -= distance;
                // A child that falls more than half a column below the line jumps up one full
                // column; in the example, below _snapLineY - 500 it moves up by 1000.
                if (position.y < _snapLineY - columnHeight / 2f)
                {
                    position.y += columnHeight;
                }
                child.localPosition = position;
            }
        }

        private void Snap()
        {
            // Leaving Move and Stopping stops Update from moving children while the tween runs.
            _state = ColumnState.Snapped;
            // The same offset is applied to every child, so the spacing is kept and _snapTransform
            // lands exactly on the line.
            var offset = _snapLineY - _snapTransform.localPosition.y;
            foreach (var child in _children)
            {
                // OutBack overshoots a little before settling. OnSnap below runs as soon as the
                // tweens start, not when they finish.
                child.DOLocalMoveY(child.localPosition.y + offset, _snapDuration).SetEase(Ease.OutBack);
            }
            OnSnap();
        }
    }
}
