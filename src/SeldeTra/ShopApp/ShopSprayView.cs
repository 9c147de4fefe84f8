/*
 * Shows a spray upgrade in the shop by choosing its spray and ink sprites from its level when
 * Factory constructs the view.
 */
using Common.Content;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
    public class ShopSprayView : MonoBehaviour
    {
        [SerializeField]
        private Image _sprayImage;

        [SerializeField]
        private Image _inkImage;

        [SerializeField]
        private Sprite[] _spraySprites;

        [SerializeField]
        private Sprite[] _inkSprites;

        public RewardCollectionUpgrade Spray { get; private set; }

        [Inject]
        public void Construct(RewardCollectionUpgrade spray)
        {
            Spray = spray;

            // Level 2 uses the first sprite in each array. Both arrays need an entry for every
            // level from 2 up, and a level below 2 gives a negative index.
            int i = Spray.Level - 2;
            _sprayImage.sprite = _spraySprites[i];
            _inkImage.sprite = _inkSprites[i];
        }

        public class Factory : Factory<RewardCollectionUpgrade, ShopSprayView> { }
    }
}
