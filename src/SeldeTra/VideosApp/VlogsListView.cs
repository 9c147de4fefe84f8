/*
 * Feeds an EnhancedScroller with the vlogs the player has unlocked. Awake filters the repository
 * once, then registers this object as the scroller's delegate and reloads. The scroller then asks
 * for the count, a fixed cell size and a cell for each index, and cells come from GetRecycledOrNew
 * with the vlog item factory as creator.
 */
using System.Linq;
using Common.Content;
using Common.Repositories;
using Common.User;
using EnhancedUI.EnhancedScroller;
using CalvaVan.UI;
using UnityEngine;
using Zenject;

namespace SeldeTra.VideosApp
{
    public class VlogsListView : MonoBehaviour, IEnhancedScrollerDelegate
    {
        [SerializeField]
        private EnhancedScroller _enhancedScroller;

        private VlogListItemView.Factory _vlogItemFactory;
        private VlogRepository _vlogRepository;
        private PlayerController _playerController;

        private VlogVideo[] _unlockedVlogs;

        [Inject]
        private void Construct(VlogRepository vlogRepository, VlogListItemView.Factory vlogItemFactory,
            PlayerController playerController)
        {
            _vlogRepository = vlogRepository;
            _vlogItemFactory = vlogItemFactory;
            _playerController = playerController;
        }

        private void Awake()
        {
            // The unlock filter runs only here, so vlogs unlocked later do not appear while this
            // object lives.
            _unlockedVlogs = _vlogRepository.GetVlogs().Where(video=>_playerController.IsItemUnlocked(video)).ToArray();
            
            // The array has to exist before ReloadData, which asks the delegate for the cell
            // count.
            _enhancedScroller.Delegate = this;
            _enhancedScroller.ReloadData();
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _unlockedVlogs.Length;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 250f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var vlog = _unlockedVlogs.ElementAtCycled( dataIndex);

            return scroller.GetRecycledOrNew( vlog, () => _vlogItemFactory.Create(vlog));
        }
    }
}
