using System.Linq;
using Common.Content;
using Common.Download;
using Common.Repositories;
using SeldeTra.History;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.MapApp
{
	/// <summary>
	/// Tile for one map location with its name and image; tapping it opens the location in the
	/// map app. Hidden when the id (0 for none) names no location.
	/// </summary>
	public class LocationDetailItemView : MonoBehaviour
	{
		[SerializeField] private TMP_Text _name;
		[SerializeField] private RawImage _image;
		[SerializeField] private Button _button;

		private MapLocation _location;
		private MapLocationRepository _locationRepository;
		private ImageDownloadSpinner _imageDownloader;
		private ShowMapLocationCommand _showMapLocationCommand;

		[Inject]
		private void Construct(MapLocationRepository locationRepository, ImageDownloadSpinner imageDownloader, ShowMapLocationCommand showMapLocationCommand)
		{
			_locationRepository = locationRepository;
			_imageDownloader = imageDownloader;
			_showMapLocationCommand = showMapLocationCommand;
			_button.onClick.AddListener(() => _showMapLocationCommand.Execute(_location));
		}

		public void SetLocation(uint locationId)
		{
			_location = _locationRepository.GetAllLocations().FirstOrDefault(l => l.Id == locationId);
			gameObject.SetActive(_location != null);
			if (_location == null)
			{
				return;
			}
			_name.text = _location.Name;
			_imageDownloader.DownloadTo(_location.ImageUrl, _image);
		}
	}
}
