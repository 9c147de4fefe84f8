using RSG;

namespace Common.RewardOverlay
{
    /// <summary>
    /// Tracks the reward overlay, so popups can wait until the player has closed it.
    /// </summary>
    public class RewardController
    {
        private Promise _overlayClosed;

        public void OverlayOpened()
        {
            if (_overlayClosed == null) _overlayClosed = new Promise();
        }

        public void OverlayClosed()
        {
            var closed = _overlayClosed;
            _overlayClosed = null;
            if (closed != null) closed.Resolve();
        }

        public IPromise WaitUntilOverlayIsClosed()
        {
            return _overlayClosed ?? Promise.Resolved();
        }
    }
}
