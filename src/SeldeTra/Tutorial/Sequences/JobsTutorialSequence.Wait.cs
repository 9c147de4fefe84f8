/*
 * Step waits for the jobs tutorial: the adventure jobs page viewed, the sword-select page viewed,
 * and an adventure job started, which resolves with that job's uint id. Each method subscribes a
 * handler that resolves a promise from GetStepPromise, and removes the handler in Finally once
 * that promise settles.
 */
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class JobsTutorialSequence
    {
        protected IPromise WaitForAdventureJobsViewed()
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            // The later -= Act finds this handler because delegates made from the same local
            // function within one call compare equal.
            _adventureJobsPageViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_adventureJobsPageViewedSignal != null)
                {
                    _adventureJobsPageViewedSignal.Event -= Act;
                }
            });

            return p;
        }

        protected IPromise WaitForSwordSelectViewed()
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            _adventureJobsSwordSelectPageViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_adventureJobsSwordSelectPageViewedSignal != null)
                {
                    _adventureJobsSwordSelectPageViewedSignal.Event -= Act;
                }
            });

            return p;
        }

        protected IPromise<uint> WaitForAdventureJobStarted()
        {
            var p = GetStepPromise<uint>();

            void Act(uint id)
            {
                p.Resolve(id);
            }
            _adventureJobStartedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_adventureJobStartedSignal != null)
                {
                    _adventureJobStartedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
