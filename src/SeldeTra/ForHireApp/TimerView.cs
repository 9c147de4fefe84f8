using System;
using TMPro;
using UnityEngine;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Shows a duration in seconds as hours, minutes and seconds.
    /// </summary>
    public class TimerView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _timeText;

        public void SetTimeState(float seconds)
        {
            // A negative duration shows as zero; rounded, as the float cut of a duration lands just below whole seconds.
            var time = TimeSpan.FromSeconds(Mathf.Round(Mathf.Max(0f, seconds)));
            _timeText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
