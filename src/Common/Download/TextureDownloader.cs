using System;
using RSG;
using UnityEngine;

namespace Common.Download
{
    /// <summary>
    /// Turns fetched image bytes into a new Texture2D on every call, so a caller may destroy its
    /// texture without harming another's.
    /// </summary>
    public class TextureDownloader : IAssetDownloader<Texture2D>
    {
        private readonly IFileDownloader _fileDownloader;

        public TextureDownloader(IFileDownloader fileDownloader)
        {
            _fileDownloader = fileDownloader;
        }

        public IPromise<Texture2D> Download(Uri uri)
        {
            return Download(uri.ToString());
        }

        public IPromise<Texture2D> Download(string fileOrUrl)
        {
            var promise = new Promise<Texture2D>();
            _fileDownloader.Fetch(fileOrUrl)
                .Then(result =>
                {
                    var texture = new Texture2D(2, 2);
                    texture.name = result.Url;
                    texture.LoadImage(result.Bytes);
                    promise.Resolve(texture);
                })
                .Catch(promise.Reject)
                .Done();
            return promise;
        }
    }
}
