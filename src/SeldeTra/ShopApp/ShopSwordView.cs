/*
 * Shows a sword in the shop, tinting its shield with the color parsed from the sword's ShieldColor
 * string and downloading its image, once, when Factory constructs the view.
 */
using Common.Content;
using Common.Download;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
    using Temple;

    public class ShopSwordView : MonoBehaviour
    {
        [SerializeField]
        private RawImage _swordImage;

        [SerializeField]
        private Image _shieldImage;

        public Sword Sword { get; private set; }

        [Inject]
        public void Construct(Sword sword, ImageDownloadSpinner imageDownloader)
        {
            Sword = sword;

            _shieldImage.color = sword.ShieldColor.ParseHtmlColor();
            imageDownloader.DownloadTo(sword.ImageUrl, _swordImage);
        }

        public class Factory : Factory<Sword, ShopSwordView> { }
    }
}
