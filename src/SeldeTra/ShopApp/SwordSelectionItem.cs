/*
 * One selectable sword in a selection list. Construct names the object after the sword and its
 * level, sets the name text, creates a level badge and starts the image download. With no sword
 * injected it returns early and leaves the item empty. Start finds the parent SwordSelectionView.
 * SelectSword asks that view whether this item is now selected and scales the item to match.
 * SetActive dims the item and blocks its button.
 */
using Common.Content;
using Common.Download;
using Common.User;
using ForHire;
using SeldeTra.ForHireApp;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
    public class SwordSelectionItem : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _swordName;

        [SerializeField]
        private RawImage _swordImage;

        [SerializeField]
        private Transform _swordBadgeHolder;

        [SerializeField]
        private SwordBadge[] _levelBadgePrefabs;

        [SerializeField]
        private Sprite[] _shields;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        private SwordSelectionView _swordSelectionView;

        private PlayerController _playerController;

        public int Level
        {
            // The level is read from the player on every access and floored. It needs both Sword
            // and _playerController, which are only set when Construct received a sword.
            get { return Mathf.FloorToInt(_playerController.GetLevelOfSword(Sword.Id)); }
        }

        public Sword Sword { get; private set; }

        [Inject]
        public void Construct(
            [InjectOptional] Sword sword,
            ImageDownloadSpinner imageDownloader,
            PlayerController playerController)
        {
            if (sword == null)
            {
                // Returning here leaves Sword and _playerController unset, so Level cannot be read
                // on this item.
                return;
            }

            Sword = sword;
                      
            _playerController = playerController;

            // A sword named Blade at level 3 gives the object the name "Blade(3)".
            gameObject.name = string.Format("{0}({1})", Sword.Name, Level);

            _swordName.text = sword.Name;

            // The level is clamped to the prefab array. Level 0 uses the first badge, and any
            // level above the array's length uses the last one.
            var badgeIndex = Mathf.Clamp(Level - 1, 0, _levelBadgePrefabs.Length - 1);
            var badge = Instantiate(_levelBadgePrefabs[badgeIndex]);
            badge.Init(sword, _playerController.GetXpOfSword(Sword.Id));
            badge.transform.SetParent(_swordBadgeHolder, false);

            imageDownloader.DownloadTo(sword.ImageUrl, _swordImage);
        }

        private void Start()
        {
            _swordSelectionView = GetComponentInParent<SwordSelectionView>();
        }

        private void OnEnable()
        {
            // A selection tween can leave the item at scale 1.1, so enabling it resets the scale.
            transform.localScale = Vector3.one;
        }

        public void SelectSword()
        {
            var selected = _swordSelectionView.SelectSword(this);
            ScaleSwordItem(selected);
        }

        public void ScaleSwordItem(bool value)
        {
            var scaleFactor = value ? 1.1f : 1;
            // Scale goes to 1.1 when selected and back to 1 when not, over half a second.
            transform.DOScale(Vector3.one * scaleFactor, 0.5f).SetEase(Ease.InOutBack);
        }

        public void SetActive(bool value)
        {
            _button.interactable = value;

            // An inactive item is shown at half opacity with its button disabled.
            _canvasGroup.alpha = value ? 1 : 0.5f;
        }

        public class Factory : Factory<Sword, SwordSelectionItem> { }
    }
}
