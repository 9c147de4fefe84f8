/*
 * Two step waits for the maps tutorial: one resolves with the uint id of the next location viewed,
 * the other with the next MapLocation explored. Both subscribe to their signal and return the
 * promise from GetStepPromise unchanged. They unsubscribe in Finally, and the null check skips
 * that if the signal field is gone by then.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class MapsTutorialSequence
    {
        private IPromise<uint> WaitForLocationViewed()
        {
            var p = GetStepPromise<uint>();

            void Act(uint id)
            {
                p.Resolve(id);
            }
            _mapLocationViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_mapLocationViewedSignal != null)
                {
                    _mapLocationViewedSignal.Event -= Act;
                }
            });

            return p;
        }

        private IPromise<MapLocation> WaitForLocationExplored()
        {
            var p = GetStepPromise<MapLocation>();

            void Act(MapLocation location)
            {
                p.Resolve(location);
            }
            _mapLocationExploredSignal.Event += Act;
            p.Finally(() =>
            {
                if (_mapLocationExploredSignal != null)
                {
                    _mapLocationExploredSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
