/*
 * Keeps a set number of randomly picked power-up clones on the trunk and settles each cut against
 * them. CutObjects runs first: it marks every item within half the cut's thickness of the cut
 * line, grants that item's time and score bonus, and shrinks it. ClearObjects runs next: it
 * destroys the marked items, drops the items above the line by the cut's thickness, and tops the
 * set back up. The two coroutines share _cutItems, so ClearObjects removes only what the
 * CutObjects call before it marked. Restart destroys every item and refills.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// Keeps _itemCount power-ups of the current tier on the trunk. A cut through one collects its
    /// bonus; the ones above the cut drop with the upper trunk.
    /// </summary>
    public class BroccoTreeObjectManager : MonoBehaviour
    {
        [SerializeField] BroccoTreeMinigameController _controller;
        [SerializeField] int _itemCount = 2;
        [SerializeField] float _minY = 2f;
        [SerializeField] float _maxY = 8f;

        /// <summary>
        /// Prefabs to clone, replaced wholesale by SetPowerUps; while the list is empty, Fill
        /// creates nothing.
        /// </summary>
        List<BroccoTreeItem> _powerUps = new List<BroccoTreeItem>();
        /// <summary>
        /// Live clones parented under this object.
        /// </summary>
        readonly List<BroccoTreeItem> _items = new List<BroccoTreeItem>();
        /// <summary>
        /// Filled by CutObjects and emptied by ClearObjects or Restart.
        /// </summary>
        readonly List<BroccoTreeItem> _cutItems = new List<BroccoTreeItem>();

        public void SetPowerUps(List<BroccoTreeItem> powerUps) {
            _powerUps = powerUps;
        }

        public void Restart() {
            foreach (var item in _items) {
                Destroy(item.gameObject);
            }
            _items.Clear();
            _cutItems.Clear();
            Fill();
        }

        public IEnumerator CutObjects(Vector2 left, Vector2 right, float size) {
            foreach (var item in _items) {
                Vector2 position = item.transform.position;
                // Vertical distance from the item to the cut line at the item's x; with size 1,
                // items up to 0.5 above or below the line are cut.
                if (Mathf.Abs(position.y - CutY(position.x, left, right)) <= size / 2) {
                    _cutItems.Add(item);
                    _controller.AddTime(item.BonusTime);
                    _controller.Score.AddBonus(item.BonusScore);
                    // The 0.2 s shrink matches the wait below, so cut items have vanished before
                    // ClearObjects destroys them.
                    item.transform.DOScale(Vector3.zero, 0.2f);
                }
            }
            if (_cutItems.Count > 0) {
                _controller.Sounds.Play(BroccoTreeSounds.SFX.ItemCut);
                yield return new WaitForSeconds(0.2f);
            }
        }

        public IEnumerator ClearObjects(Vector2 left, Vector2 right, float size) {
            // Items are taken out of _items only here, not in CutObjects, so that loop never
            // changes the list it is iterating.
            foreach (var item in _cutItems) {
                _items.Remove(item);
                Destroy(item.gameObject);
            }
            _cutItems.Clear();

            foreach (var item in _items) {
                Vector2 position = item.transform.position;
                // Items above the line fall by size, the thickness of the removed slice.
                if (position.y > CutY(position.x, left, right)) {
                    item.transform.DOLocalMoveY(item.transform.localPosition.y - size, 0.25f).SetEase(Ease.OutBounce);
                }
            }
            // Runs after the removals, so new clones replace exactly the items that were cut.
            Fill();
            yield return null;
        }

        void Fill() {
            float halfWidth = _controller.Trunk.TreeWidth / 2;
            // The _powerUps check keeps the loop from spinning forever, and from calling
            // Random.Range(0, 0), when no prefabs are set.
            while (_items.Count < _itemCount && _powerUps.Count > 0) {
                var item = Instantiate(_powerUps[Random.Range(0, _powerUps.Count)]);
                item.transform.SetParent(transform, false);
                // x lies within half the trunk width on either side of TreeOffset.x, y lies
                // between _minY and _maxY, and z is set to -1.
                item.transform.localPosition = new Vector3(_controller.Trunk.TreeOffset.x + Random.Range(-halfWidth, halfWidth), Random.Range(_minY, _maxY), -1);
                _items.Add(item);
            }
        }

        /// <summary>
        /// Height of the cut line at x; left and right lie on the trunk's two edges.
        /// </summary>
        static float CutY(float x, Vector2 left, Vector2 right) {
            // Linear interpolation between the two edge points: with left (0,2) and right (4,6), x
            // = 1 gives 2 + 4·1/4 = 3. Points outside the edges are extrapolated.
            return left.y + (right.y - left.y) * (x - left.x) / (right.x - left.x);
        }
    }
}
