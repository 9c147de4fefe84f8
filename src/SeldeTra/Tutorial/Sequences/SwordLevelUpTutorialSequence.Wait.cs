/*
 * Waits for the next sword-fused signal and resolves the step promise with the Sword the signal
 * carries. The handler is unsubscribed once the promise settles.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordLevelUpTutorialSequence
    {
        private IPromise<Sword> WaitForSwordMerge()
        {
            var p = GetStepPromise<Sword>();

            void Act(Sword sword)
            {
                p.Resolve(sword);
            }
            _swordFusedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_swordFusedSignal != null)
                {
                    _swordFusedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
