/*
 * Fetch looks the url up in the cache and, on a miss, calls Get, which runs a blocking RestSharp
 * GET and turns every outcome into a DownloadResult. Only results without an error go into the
 * cache, so a failed url is tried again on the next call. The returned promise is already settled
 * when Fetch returns. signalOnError chooses between rejecting it and resolving it with the failed
 * result.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using RSG;

namespace Common.Download
{
    /// <summary>
    /// Fetches files over HTTP GET and keeps every successful result in memory, so a url that was
    /// preloaded is not fetched again. The request runs to its end before the promise settles.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        private readonly Dictionary<string, DownloadResult> _cache = new Dictionary<string, DownloadResult>();

        public IPromise<DownloadResult> Fetch(string url, bool signalOnError = true)
        {
            var promise = new Promise<DownloadResult>();
            DownloadResult result;
            // A null url is looked up as the empty string because a dictionary key cannot be null.
            // Get then reports it as an invalid url, so it is never stored.
            if (!_cache.TryGetValue(url ?? string.Empty, out result))
            {
                result = Get(url);
                if (result.IsSuccess) _cache[url] = result;
            }

            // With signalOnError false a failure resolves too, so the caller must check IsSuccess
            // before reading Bytes, which is null on failure.
            if (!result.IsSuccess && signalOnError) promise.Reject(new Exception(result.Error));
            else promise.Resolve(result);
            return promise;
        }

        public IPromise<DownloadResult> Fetch(Uri url, bool signalOnError = true)
        {
            return Fetch(url.ToString(), signalOnError);
        }

        private static DownloadResult Get(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return new DownloadResult { Url = url, Error = "Invalid url: '" + url + "'" };
            }

            IRestResponse response = new RestClient().Execute(new RestRequest(uri, Method.GET));
            // Any status other than Completed means no HTTP answer arrived. The error text falls
            // back to the status name when RestSharp gives no message.
            if (response.ResponseStatus != ResponseStatus.Completed)
            {
                return new DownloadResult { Url = url, Error = response.ErrorMessage ?? response.ResponseStatus.ToString() };
            }
            if (!response.IsSuccessful)
            {
                // A completed request with a non-success code yields an error such as "404 Not
                // Found: " followed by the url.
                return new DownloadResult { Url = url, Error = (int)response.StatusCode + " " + response.StatusDescription + ": " + url };
            }
            return new DownloadResult { Url = url, Bytes = response.RawBytes };
        }
    }
}
