using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Download
{
    /// <summary>
    /// Downloads images for views. The target is hidden while its image loads and shows again with
    /// the new texture; a target destroyed meanwhile is left alone.
    /// </summary>
    public class ImageDownloadSpinner
    {
        private readonly IAssetDownloader<Texture2D> _downloader;

        public ImageDownloadSpinner(IAssetDownloader<Texture2D> downloader)
        {
            _downloader = downloader;
        }

        public IPromise<Texture2D> Download(string url)
        {
            return _downloader.Download(url);
        }

        public IPromise DownloadTo(string url, RawImage target)
        {
            target.enabled = false;
            return _downloader.Download(url)
                .Then(texture =>
                {
                    if (!target) return;
                    target.texture = texture;
                    target.enabled = true;
                })
                .Catch(Debug.LogException);
        }
    }
}
