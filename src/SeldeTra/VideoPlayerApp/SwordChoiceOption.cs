/*
 * Shows one sword as a choice button: it slides in, shows the sword's name and image, and on a
 * press reports that sword to the choice.
 */
using Common.Content;
using Common.Download;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.VideoPlayerApp
{
    public class SwordChoiceOption : MonoBehaviour
    {
        [SerializeField] private RawImage _swordImage;
        [SerializeField] private Button _button;
        [SerializeField] private TMP_Text _buttonText;
        [SerializeField] private Vector2 _originLocation;
        [SerializeField] private Vector2 _targetLocation;
        [Inject] private ImageDownloadSpinner _imageDownloader;

        public void SetChoice(Sword sword, VideoSequenceChoice choice)
        {
            // The position is reset first so each call replays the slide from the origin: a 0.3 s
            // delay, then 0.5 s with an overshooting ease.
            GetComponent<RectTransform>().anchoredPosition = _originLocation;
            GetComponent<RectTransform>().DOAnchorPos(_targetLocation, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);

            _buttonText.text = sword.Name;

            _button.interactable = true;
            // Clears handlers from an earlier choice, so a press does not also report old swords.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                // Disabled before reporting, so a second tap cannot send the choice again until
                // SetChoice enables it.
                _button.interactable = false;
                choice.MakeChoice(sword);
            });

            _imageDownloader.DownloadTo(sword.ImageUrl, _swordImage);

        }
    }
}
