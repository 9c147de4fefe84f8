using Common.Content;
using Common.Signals;
using RSG;
using UnityEngine;
using Zenject;

namespace SeldeTra.VideoPlayerApp
{
    /// <summary>
    /// Plays videos full screen with the music muffled, and reports each one as viewed.
    /// </summary>
    public class VideoController
    {
        private readonly SoundManager _soundManager;
        private readonly VlogVideoViewedSignal.Trigger _vlogVideoViewedTrigger;

        [Inject]
        public VideoController(SoundManager soundManager, VlogVideoViewedSignal.Trigger vlogVideoViewedTrigger)
        {
            _soundManager = soundManager;
            _vlogVideoViewedTrigger = vlogVideoViewedTrigger;
        }

        /// <summary>
        /// The full-screen movie returns when it ends or the player taps it away, so the promise
        /// is settled by then.
        /// </summary>
        public IPromise Play(VlogVideo vlog)
        {
            _soundManager.VideoIsPlaying = true;
            Handheld.PlayFullScreenMovie(vlog.Url, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            _soundManager.VideoIsPlaying = false;

            _vlogVideoViewedTrigger.Fire(vlog);
            return Promise.Resolved();
        }
    }
}
