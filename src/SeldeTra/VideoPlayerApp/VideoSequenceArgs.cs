/*
 * Carries a single sword id for a video sequence.
 */
using Common.Content;

namespace SeldeTra.VideoPlayerApp
{
    public class VideoSequenceArgs
    {
        public uint SwordId;
    }
}
