/*
 * A scroller cell that shows one vlog's title and a downloaded thumbnail, and plays the vlog
 * through VideoController when PlayVlog is called. The vlog arrives as the factory argument at
 * injection. UpdateState fills the cell at that point and again on each enable, while disabling
 * destroys the thumbnail texture.
 */
using Common.Content;
using Common.Download;
using EnhancedUI.EnhancedScroller;
using SeldeTra.VideoPlayerApp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.VideosApp
{
    public class VlogListItemView : EnhancedScrollerCellView
    {
        [SerializeField]
        private TMP_Text _titleText;

        [SerializeField]
        private LayoutElement _titleLayoutElement;

        [SerializeField]
        private RawImage _thumbnailImage;

        [SerializeField]
        private RawImage _contactImage;

        private VlogVideo _vlogVideo;

        [Inject]
        private ImageDownloadSpinner _imageDownloader;

        [Inject]
        private VideoController _videoController;

        [Inject]
        private void Construct(VlogVideo vlog)
        {
            _vlogVideo = vlog;

            UpdateState();
        }

        private void OnEnable()
        {
            // Keeps the title row at least as tall as the label's text needs.
            _titleLayoutElement.minHeight = _titleText.preferredHeight;

            UpdateState();
        }

        private void OnDisable()
        {
            // The texture is destroyed rather than just released, so each enable downloads the
            // thumbnail again through UpdateState.
            Destroy(_thumbnailImage.texture);
            _thumbnailImage.texture = null;
        }

        public void PlayVlog()
        {
            _videoController.Play(_vlogVideo).Done();
        }

        private void UpdateState()
        {
            // Until a vlog has been set there is nothing to show.
            if (_vlogVideo == null)
            {
                return;
            }

            _titleText.text = _vlogVideo.Title;

            _imageDownloader.DownloadTo(_vlogVideo.ThumbnailUrl, _thumbnailImage);
        }

        public class Factory : Factory<VlogVideo, VlogListItemView>
        {
        }
    }
}
