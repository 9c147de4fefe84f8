/*
 * Each call sends one blocking GET and returns a promise that is already settled. On success the
 * code is read from the JSON body and cached in LastDetectedCountryCode. On failure the promise is
 * rejected and the cache keeps its previous value.
 */
using System;
using GalnoRex.Content;
using Newtonsoft.Json.Linq;
using RestSharp;
using RSG;

namespace GalnoRex
{
    /// <summary>
    /// Asks the game's server which country the player is in; the content's country filters use
    /// the answer.
    /// </summary>
    public class CountryDetector : ICountryDetector
    {
        private readonly BackendSettings _settings;

        public CountryDetector(BackendSettings settings)
        {
            _settings = settings;
        }

        public string LastDetectedCountryCode { get; private set; }

        public IPromise<string> DetectCountry()
        {
            var promise = new Promise<string>();
            // Execute is synchronous, so the calling thread waits for the reply. The request goes
            // to the "country" path under BaseUrl.
            IRestResponse response = new RestClient(_settings.BaseUrl).Execute(new RestRequest("country", Method.GET));
            if (!response.IsSuccessful)
            {
                // ErrorMessage covers transport failures. It can be null for an HTTP error status,
                // in which case the status description is used instead.
                promise.Reject(new Exception("Country detection failed: " + (response.ErrorMessage ?? response.StatusDescription)));
                return promise;
            }
            // If the body has no "country" key, null is cached and resolved.
            LastDetectedCountryCode = (string)JObject.Parse(response.Content)["country"];
            promise.Resolve(LastDetectedCountryCode);
            return promise;
        }
    }
}
