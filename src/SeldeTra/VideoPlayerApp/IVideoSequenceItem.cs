/*
 * A chain of video steps: Start promises VideoSequenceArgs, and NextItem links to the next step
 * when HasNextItem is true.
 */
using RSG;

namespace SeldeTra.VideoPlayerApp
{
	public interface IVideoSequenceItem
	{
		IPromise<VideoSequenceArgs> Start();

		bool HasNextItem { get; }
		IVideoSequenceItem NextItem { get; }
	}
}
