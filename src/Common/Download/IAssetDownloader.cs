/*
 * Downloads a typed asset from a Uri or a file-or-URL string and returns a promise.
 */
using RSG;
using System;

namespace Common.Download
{
    public interface IAssetDownloader<TAssetType>
    {
        IPromise<TAssetType> Download(Uri uri);
        IPromise<TAssetType> Download(string fileOrUrl);
    }
}
