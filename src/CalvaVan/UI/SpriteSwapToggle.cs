/*
 * A Button whose on/off state is simply which sprite its target Image shows, swapping between the
 * default and selected sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalvaVan.UI
{
    [RequireComponent(typeof(Image))]
    public class SpriteSwapToggle : Button
    {
        [SerializeField] private Sprite _defaultSprite;
        [SerializeField] private Sprite _selectedSprite;
        private Image _image;

        public bool IsToggledOn
        {
            get
            {
                // On is judged by sprite identity, so any other sprite on the image reads as off.
                return _image.sprite == _selectedSprite;
            }
            set
            {
                _image.sprite = value ? _selectedSprite : _defaultSprite;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Both IsToggledOn accessors rely on targetGraphic being an Image cached here.
            _image = targetGraphic as Image;
        }
    }
}
