using System.Collections;
using UnityEngine;

namespace Temple
{
    public static class AudioExt
    {
        /// <summary>
        /// Coroutine that moves the source's volume linearly to targetVolume over duration seconds;
        /// a duration of 0 sets it at once.
        /// </summary>
        public static IEnumerator FadeVolume(float targetVolume, float duration, AudioSource source)
        {
            var startVolume = source.volume;
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(startVolume, targetVolume, time / duration);
                yield return null;
            }
            source.volume = targetVolume;
        }
    }
}
