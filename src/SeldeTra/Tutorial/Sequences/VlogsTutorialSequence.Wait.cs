/*
 * Waits for the next vlogs page view. The step promise resolves with no value, and the handler is
 * removed from the signal once the promise settles.
 */
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class VlogsTutorialSequence
    {
        private IPromise WaitForVlogPageViewed()
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            _vlogsPageViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_vlogsPageViewedSignal != null)
                {
                    _vlogsPageViewedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
