using System;
using TMPro;
using UnityEngine;

namespace SeldeTra.ShopApp
{
    /// <summary>
    /// Counts down to zero once a second and runs the given action when it gets there.
    /// </summary>
    public class CountDown : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _timeText;

        private float _endTime;
        private Action _onDone;

        /// <summary>
        /// The end time is fixed now, so time spent while this object is inactive still counts.
        /// </summary>
        public void SetCountdown(int seconds, Action onDone = null)
        {
            _endTime = Time.time + seconds;
            _onDone = onDone;
            UpdateText();
        }

        private void Update()
        {
            var left = UpdateText();
            if (left <= 0 && _onDone != null)
            {
                var onDone = _onDone;
                _onDone = null;
                onDone();
            }
        }

        private int UpdateText()
        {
            var left = Mathf.Max(0, Mathf.CeilToInt(_endTime - Time.time));
            var time = TimeSpan.FromSeconds(left);
            _timeText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            return left;
        }
    }
}
