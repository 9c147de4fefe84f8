// Stand-in for Prime31's Etcetera Android plugin: native share is inert; the call is logged and the last shared text kept.
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        /// <summary>Text of the last share request (for tests).</summary>
        public static string LastSharedText { get; private set; }

        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string imagePath)
        {
            LastSharedText = text;
            Debug.Log($"EtceteraAndroid.shareWithNativeShareIntent: subject '{subject}', chooser '{chooserTitle}', {text?.Length ?? 0} chars");
        }
    }
}
