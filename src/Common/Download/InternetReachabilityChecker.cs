using GalnoRex;
using RestSharp;
using RSG;

namespace Common.Download
{
    /// <summary>
    /// The internet counts as reachable when the game's server answers its ping.
    /// </summary>
    public class InternetReachabilityChecker : IInternetReachabilityChecker
    {
        private readonly BackendSettings _settings;

        public InternetReachabilityChecker(BackendSettings settings)
        {
            _settings = settings;
        }

        public IPromise<bool> CheckReachability()
        {
            var promise = new Promise<bool>();
            IRestResponse response = new RestClient(_settings.BaseUrl).Execute(new RestRequest("ping", Method.GET));
            promise.Resolve(response.IsSuccessful);
            return promise;
        }
    }
}
