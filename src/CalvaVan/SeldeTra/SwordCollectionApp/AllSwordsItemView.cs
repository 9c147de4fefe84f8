/*
 * Shows one sword in the collection view and scales it by how far it sits from that view's center.
 * ApplySword downloads the sword's image and applies a locked material when the player has not
 * unlocked the sword. For an unlocked sword it borrows a level badge from
 * SwordCollectionImageController. Clear destroys the loaded texture and hands the badge back to
 * the same controller. Construct reads the AllSwordsView from that controller, and Update needs it
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Common.Content;
using Common.Download;
using SeldeTra;
using SeldeTra.History;
using Common.User;
using GalnoRex.Content;
using SeldeTra.MuffinMe;
using SeldeTra.VideosApp;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
    public class AllSwordsItemView : MonoBehaviour
    {
        [SerializeField]
        private RawImage _swordImage;

        [SerializeField]
        private AnimationCurve _animationCurve;

        [SerializeField]
        private float _startAnimationDistance;

        [SerializeField]
        private Transform _swordBadgeHolder;

        [Space(20)]
        [SerializeField]
        private Material _lockedMaterial;

        private AllSwordsView _allSwordsView;

        private Sword _sword;

        private ImageDownloadSpinner _imageDownloader;

        private ShowSwordDetailsCommand _showSwordDetailsCommand;

        private PlayerController _playerController;

        private SwordCollectionImageController _collectionImageController;

        private SwordBadge _badge;

        private int _badgeIndex;

        public Vector3 Coordinates { get; set; }

        public Sword Sword
        {
            get { return _sword; }
        }

        [Inject]
        public void Construct(ImageDownloadSpinner imageDownloader, ShowSwordDetailsCommand showSwordDetailsCommand,
            PlayerController playerController, SwordCollectionImageController collectionImageController)
        {
            _imageDownloader = imageDownloader;
            _showSwordDetailsCommand = showSwordDetailsCommand;
            _playerController = playerController;
            _collectionImageController = collectionImageController;

            _allSwordsView = _collectionImageController.AllSwordView;
        }

        private void Update()
        {
            transform.localScale = Vector3.one * CalculateSize();
        }

        public void GoToSwordDetailPage()
        {
            _showSwordDetailsCommand.Execute(_sword);
        }

        public void ApplySword(Sword sword)
        {
            // A null sword leaves the item showing whatever it had before.
            if (sword == null)
                return;

            _sword = sword;
            _imageDownloader.DownloadTo(sword.ImageUrl, _swordImage);

            var unlocked = _playerController.IsItemUnlocked(sword);
            // A null material makes the RawImage fall back to its default, which gives unlocked
            // swords their normal look.
            _swordImage.material = unlocked ? null : _lockedMaterial;

            if (unlocked)
            {
                var level = Mathf.FloorToInt(_playerController.GetLevelOfSword(sword.Id));
                // The fractional level is floored and mapped to a badge slot from 0 to 4. Level
                // 2.7 gives slot 1, level 0 gives slot 0 and level 9 gives slot 4.
                _badgeIndex = Mathf.Clamp(level - 1, 0, 4);
                // The badge and its slot are both stored so that Clear can return the badge to the
                // slot it came from.
                var badge = _badge = _collectionImageController.GetSwordBadge(_badgeIndex);
                badge.Init(sword, _playerController.GetXpOfSword(sword.Id));
                badge.transform.SetParent(_swordBadgeHolder, false);
            }
        }

        public void Clear()
        {
            // Unity does not free a texture when its last reference is dropped, so the downloaded
            // texture is destroyed explicitly before the field is cleared.
            Destroy(_swordImage.texture);
            _swordImage.texture = null;

            if (_badge != null)
            {
                _collectionImageController.ReturnSwordBadge(_badgeIndex, _badge);
                _badge = null;
            }
        }

        private float CalculateSize()
        {
            // The item's world position is converted into the view's local space, so its magnitude
            // is the distance from the view's origin.
            var itemLocalPos = _allSwordsView.transform.InverseTransformPoint(transform.position);
            var magnitude = itemLocalPos.magnitude;
            // A distance of zero would divide by zero below, so it is treated as 1.
            if (Mathf.Approximately(magnitude, 0))
            {
                magnitude = 1;
            }
            // The ratio is 1 at _startAnimationDistance, above 1 nearer the center and below 1
            // farther out. For example, a start distance of 300 at a distance of 600 gives 0.5.
            // The curve's value plus 0.4 becomes the item's scale.
            var normalMagnitude = (_startAnimationDistance / magnitude);
            return _animationCurve.Evaluate(normalMagnitude) + 0.4f;
        }

        public class Factory : Factory<AllSwordsItemView> { }
    }
}
