/*
 * Fills a related-game tile with its name and downloaded image, and makes its Button open the
 * game's URL when clicked.
 */
using Common.Content;
using Common.Download;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class RelatedGameView : MonoBehaviour
	{
		[SerializeField] private RawImage _image;
		[SerializeField] private TMP_Text _name;

		public class Factory : Factory<Game, RelatedGameView> { }
		
		[Inject]
		public void Construct(Game game, ImageDownloadSpinner downloadSpinner)
		{
			_name.text = game.Name;
			downloadSpinner.DownloadTo(game.Image, _image);

			GetComponent<Button>().onClick.AddListener(() =>
			{
				Application.OpenURL(game.Url);
			});
		}
	}
}
