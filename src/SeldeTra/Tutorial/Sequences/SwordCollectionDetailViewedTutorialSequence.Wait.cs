/*
 * Waits for the next sword-details view and resolves the step promise with that Sword. The handler
 * is unsubscribed once the promise settles, if the signal field is still set.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordCollectionDetailViewedTutorialSequence
    {
        private IPromise<Sword> WaitForSwordDetailsViewed()
        {
            var p = GetStepPromise<Sword>();

            void Act(Sword sword)
            {
                p.Resolve(sword);
            }
            _swordDetailsViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_swordDetailsViewedSignal != null)
                {
                    _swordDetailsViewedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
