/*
 * Fetches a URL and promises a DownloadResult; signalOnError defaults to true when it is left out.
 */
using RSG;
using System;

namespace Common.Download
{
    public interface IFileDownloader
    {
        IPromise<DownloadResult> Fetch(string url, bool signalOnError = true);
        IPromise<DownloadResult> Fetch(Uri url, bool signalOnError = true);
    }
}
