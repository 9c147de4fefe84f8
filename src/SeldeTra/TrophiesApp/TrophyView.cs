/*
 * Shows one trophy as a tile: its downloaded image and a progress bar whose width follows the
 * trophy's progress, and a click opens it in the main trophies view. Tiles made by the nested
 * factory get their trophy during injection; others receive it later through SetTrophy.
 */
using Common.Content;
using Common.Download;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.TrophiesApp
{
  public class TrophyView : MonoBehaviour, IPointerClickHandler
  {
    [SerializeField] private RawImage _trophyImage;
    [SerializeField] private Image _progress;
    [SerializeField] private Sprite _progressSprite;
    [SerializeField] private Sprite _completedSprite;
    private TrophiesMainView _mainView;
    private Trophy _trophy;
    private ImageDownloadSpinner _imageDownloader;

    [Inject]
    public void Construct([InjectOptional] Trophy trophy, ImageDownloadSpinner imageDownloader, TrophiesMainView mainView)
    {
      _mainView = mainView;
      _imageDownloader = imageDownloader;

      if (trophy != null)
      {
        SetTrophy(trophy);
      }
    }

    private void Start()
    {
      // Tilts the first child by a random whole angle from -8 to 7 degrees, since the integer
      // overload of Random.Range excludes its maximum.
      transform.GetChild(0).Rotate(Vector3.forward, Random.Range(-8, 8));
    }

    public void SetTrophy(Trophy trophy)
    {
      _trophy = trophy;
      // The width is clamped to at least 0.25, so an unstarted trophy still shows a quarter bar.
      // For example, progress 0.1 gives 0.25 and 0.6 gives 0.6; anything from 1 up fills the bar
      // and picks the completed sprite.
      _progress.rectTransform.anchorMax = new Vector2(Mathf.Clamp(trophy.Progress, 0.25f, 1), 1);
      _progress.sprite = _progress.rectTransform.anchorMax.x < 1 ? _progressSprite : _completedSprite;
      _imageDownloader.DownloadTo(trophy.ImageUrl, _trophyImage);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      _mainView.ShowTrophy(_trophy);
    }

    public class Factory : Factory<Trophy, TrophyView>
    {
    }
  }
}
