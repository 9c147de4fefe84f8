/*
 * Waits for the next map-location details view and resolves the step promise with the MapLocation
 * shown. The handler is detached from the signal once the promise settles, whether it resolves or
 * rejects.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class MapsTutorialDetailViewedSequence
    {
        private IPromise<MapLocation> WaitForDetailsViewed()
        {
            var p = GetStepPromise<MapLocation>();

            void Act(MapLocation location)
            {
                p.Resolve(location);
            }
            _mapLocationDetailsViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_mapLocationDetailsViewedSignal != null)
                {
                    _mapLocationDetailsViewedSignal.Event -= Act;
                }
            });

            return p;
        }
    }
}
