using Common.Content;
using RSG;

namespace SeldeTra.VideoPlayerApp
{
    /// <summary>
    /// A point in a video sequence where the viewer picks one of two swords. Start resolves with
    /// the picked option once MakeChoice is called; later calls do nothing.
    /// </summary>
    public class VideoSequenceChoice : IVideoSequenceItem
    {
        private readonly Promise<VideoSequenceArgs> _choicePromise = new Promise<VideoSequenceArgs>();

        public VideoSequenceChoice(VideoSequenceArgs optionA, VideoSequenceArgs optionB, IVideoSequenceItem nextItem = null)
        {
            OptionA = optionA;
            OptionB = optionB;
            NextItem = nextItem;
        }

        public VideoSequenceArgs OptionA { get; private set; }
        public VideoSequenceArgs OptionB { get; private set; }

        public bool HasNextItem { get { return NextItem != null; } }
        public IVideoSequenceItem NextItem { get; private set; }

        public IPromise<VideoSequenceArgs> Start()
        {
            return _choicePromise;
        }

        public void MakeChoice(Sword sword)
        {
            if (_choicePromise.CurState == PromiseState.Pending)
                _choicePromise.Resolve(sword.Id == OptionA.SwordId ? OptionA : OptionB);
        }
    }
}
