using System;
using UnityEngine;

namespace SeldeTra.VideoPlayerApp
{
    /// <summary>
    /// Play state of the video on screen. VideoStateChanged fires on every pause or resume.
    /// </summary>
    public class VideoPlayer : MonoBehaviour
    {
        public event Action VideoStateChanged;

        private string _url;
        private bool _isPaused;

        public void Play(string url)
        {
            _url = url;
            SetPaused(false);
        }

        public bool IsPaused()
        {
            return _isPaused;
        }

        /// <summary>
        /// True once a video is loaded.
        /// </summary>
        public bool CanPlay()
        {
            return !string.IsNullOrEmpty(_url);
        }

        public void TogglePause()
        {
            SetPaused(!_isPaused);
        }

        public void ResumePlaying()
        {
            SetPaused(false);
        }

        private void SetPaused(bool isPaused)
        {
            _isPaused = isPaused;
            if (VideoStateChanged != null)
            {
                VideoStateChanged();
            }
        }
    }
}
