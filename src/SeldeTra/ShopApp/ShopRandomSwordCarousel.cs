/*
 * A slot-machine column that spins sword images and reports which one the player claimed.
 * Initialize shows the claim page, links each child to its slot item, downloads one sword image
 * per child, then sets the column moving and plays a spin sound. OnClaimSword picks the child that
 * is highest on screen as the snap target, stops the column and disables the claim button. OnSnap
 * plays a lock sound and, one second later, raises OnSwordSelected with the snapped child's index
 * and hides the claim page.
 */
using UnityEngine;

namespace SeldeTra.ShopApp
{
    using BigBroccoliBashApp;
    using DG.Tweening;
    using UnityEngine.UI;
    using Common.Content;
    using Common.Download;
    using System.Collections.Generic;
    using UnityEventExt;
    using System.Linq;
    using Zenject;

    public class ShopRandomSwordCarousel : BroccoTreeSlotMachineColumn
    {
        [SerializeField]
        private GameObject _ClaimPage;

        [SerializeField]
        private Button _claimButton;

        private ImageDownloadSpinner _imageSpinner;

        private readonly IntEvent _onSwordSelected = new IntEvent();

        [SerializeField]
        [Header("Sound")]
        private SoundGroup _spinSounds;

        [SerializeField]
        private SoundGroup _lockSounds;

        private SoundManager _soundManager;

        public IntEvent OnSwordSelected
        {
            get { return _onSwordSelected; }
        }

        [Inject]
        void Construct(
            ImageDownloadSpinner imageSpinner,
            SoundManager soundManager)
        {
            _imageSpinner = imageSpinner;
            _soundManager = soundManager;
        }

        public void Initialize(IEnumerable<Sword> swords)
        {
            _ClaimPage.SetActive(true);

            // Child i shows swordsList[i], so swords needs at least as many entries as _children,
            // and _items must have room for every child.
            var swordsList = swords.ToArray();
            for (var i = 0; i < _children.Count; i++)
            {
                _items[i] = _children[i].GetComponent<BroccoTreeSlotMachineItem>();

                var swordImage = _children[i].GetComponentInChildren<RawImage>();
                _imageSpinner.DownloadTo(swordsList[i].ImageUrl, swordImage);
            }

            _state = ColumnState.Move;
            _isInitialized = true;

            _soundManager.PlaySfx(_spinSounds.GetClip());
        }

        public void OnClaimSword()
        {
            // The child with the greatest world y wins. With children at y 10, 50 and -30, the
            // second one becomes the snap target.
            _snapTransform = _children[0];
            for (var i = 1; i < _children.Count; i++)
            {
                if (_children[i].transform.position.y > _snapTransform.position.y)
                {
                    _snapTransform = _children[i];
                }
            }

            Stop();

            // Disabling the button keeps a second claim from choosing a different target while the
            // column stops.
            _claimButton.interactable = false;
        }

        protected override void OnSnap()
        {
            _soundManager.PlaySfx(_lockSounds.GetClip());

            DOVirtual.DelayedCall(1f, () =>
            {
                // Child i was given swordsList[i], so this index also identifies the claimed sword
                // in the list passed to Initialize.
                OnSwordSelected.Invoke(_children.IndexOf(_snapTransform));

                _ClaimPage.SetActive(false);
            });
        }
    }
}
