/*
 * Checks internet reachability asynchronously and resolves the promise with true or false.
 */
using RSG;

namespace Common.Download
{
    public interface IInternetReachabilityChecker
    {
        IPromise<bool> CheckReachability();
    }
}
