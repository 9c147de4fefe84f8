// Stand-in for EnhancedUI's EnhancedScroller: ReloadData asks the delegate for every cell, parents it under the container and recycles the old cells by identifier.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        public int cellIndex;
        public int dataIndex;
        public bool active;
    }

    /// <summary>No viewport: every cell is built, none culled. Setting Delegate reloads on the next Update unless ReloadData runs first.</summary>
    public class EnhancedScroller : MonoBehaviour
    {
        private IEnhancedScrollerDelegate _delegate;
        private bool _reloadPending;
        private Transform _container;
        private readonly List<EnhancedScrollerCellView> _active = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycled = new List<EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate { get => _delegate; set { _delegate = value; _reloadPending = true; } }

        /// <summary>The transform cells are parented under: a child made on first use.</summary>
        public Transform Container
        {
            get
            {
                if (!_container)
                {
                    _container = new GameObject("Container").transform;
                    _container.SetParent(transform, false);
                }
                return _container;
            }
        }

        public IReadOnlyList<EnhancedScrollerCellView> ActiveCellViews => _active;

        public void ReloadData()
        {
            _reloadPending = false;
            foreach (var cell in _active)
            {
                if (!cell) continue;
                cell.active = false;
                cell.gameObject.SetActive(false);
                _recycled.Add(cell);
            }
            _active.Clear();
            if (_delegate == null) return;
            int count = _delegate.GetNumberOfCells(this);
            // GetCellViewSize is never called in this stub, so the sizes the delegate returns have
            // no effect on layout; EnhancedScroller sizes its cells and its scroll range from
            // them.
            for (int i = 0; i < count; i++)
            {
                var cell = _delegate.GetCellView(this, i, i);
                _recycled.Remove(cell);
                cell.dataIndex = i;
                cell.cellIndex = i;
                cell.active = true;
                cell.transform.SetParent(Container, false);
                cell.gameObject.SetActive(true);
                _active.Add(cell);
            }
        }

        public EnhancedScrollerCellView GetRecycledCellView(string cellIdentifier)
        {
            int i = _recycled.FindIndex(c => c && c.cellIdentifier == cellIdentifier);
            if (i < 0) return null;
            var cell = _recycled[i];
            _recycled.RemoveAt(i);
            return cell;
        }

        /// <summary>
        /// This stub ignores every argument and does nothing; EnhancedScroller scrolls here so that
        /// the cell for dataIndex comes into view.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true) { }

        private void Update()
        {
            if (_reloadPending) ReloadData();
        }
    }
}
