/*
 * Waits for the next my-swords page view. The step promise resolves with no value, and the handler
 * comes off the signal once the promise settles.
 */
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordCollectionTutorialSequence
    {
        private IPromise WaitForMySwordsViewed()
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            _mySwordsPageViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_mySwordsPageViewedSignal != null)
                {
                    _mySwordsPageViewedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
