using UnityEngine;
using UnityEngine.UI;

namespace SeldeTra.VideoPlayerApp
{
    public class VideoControlsView: MonoBehaviour
    {
        [SerializeField] private VideoPlayer _videoPlayer;
        [SerializeField] private Button _pauseButton;
        [SerializeField] private Button _playButton;

        private void OnEnable()
        {

            _pauseButton.onClick.AddListener(HandlePausePressed);
            _playButton.onClick.AddListener(HandlePlayPressed);
            _videoPlayer.VideoStateChanged += HandleVideoStateChanged;
            UpdateState();
        }

        private void OnDisable()
        {
            _pauseButton.onClick.RemoveListener(HandlePausePressed);
            _playButton.onClick.RemoveListener(HandlePlayPressed);
            _videoPlayer.VideoStateChanged -= HandleVideoStateChanged;
        }
        
#if !UNITY_EDITOR
        private void OnApplicationFocus(bool hasFocus)
        {
            UpdateState();
        }

        private void OnApplicationPause(bool isPaused)
        {
            UpdateState();
        }
#endif

        private void HandlePausePressed() {
            _videoPlayer.TogglePause();
        }

        private void HandlePlayPressed() {
            _videoPlayer.ResumePlaying();
        }

        private void HandleVideoStateChanged() {
            UpdateState();
        }

        private void UpdateState()
        {
            _playButton.gameObject.SetActive(_videoPlayer.IsPaused() && _videoPlayer.CanPlay());
        }
    }
}
