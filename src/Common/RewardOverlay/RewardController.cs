using RSG;

namespace Common.RewardOverlay
{
    /// <summary>
    /// Tracks the reward overlay, so popups can wait until the player has closed it.
    /// The overlay is not in the project, so it is never open.
    /// </summary>
    public class RewardController
    {
        public IPromise WaitUntilOverlayIsClosed()
        {
            return Promise.Resolved();
        }
    }
}
