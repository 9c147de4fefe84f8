/*
 * Turns three one-off signals into step promises for the intro tutorial: a job start resolves with
 * its uint id, a sword-details view with the Sword, and a reward view with its uint id. Each
 * method subscribes a local handler that resolves a promise from GetStepPromise and returns that
 * same promise. It unsubscribes the handler in Finally, so the handler is dropped once the step
 * settles, whether it resolves or rejects.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class IntroTutorialSequence
    {
        /// <summary>
        /// Any job counts, the tutorial job being the only one on offer at this point.
        /// </summary>
        private IPromise<uint> WaitForJobStarted()
        {
            var p = GetStepPromise<uint>();

            void Act(uint id)
            {
                p.Resolve(id);
            }
            _playerJobStartedSignal.Event += Act;
            p.Finally(() =>
            {
                // The field may have been cleared by the time the step settles, and then
                // unsubscribing is skipped.
                if (_playerJobStartedSignal != null)
                {
                    _playerJobStartedSignal.Event -= Act;
                }
            });

            return p;
        }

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

        private IPromise<uint> WaitForRewardViewed()
        {
            var p = GetStepPromise<uint>();

            void Act(uint id)
            {
                p.Resolve(id);
            }
            _rewardViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_rewardViewedSignal != null)
                {
                    _rewardViewedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
