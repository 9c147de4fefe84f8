using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Common.Repositories;
using Common.Download;
using Common.Content;
using Common.User;
using SeldeTra.MapApp;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Temple;
using CalvaVan.UI;
using UnityEngine.Assertions;
using Common.Content.Vo;
#if UNITY_ANDROID
using Cyoa;
#endif

namespace SeldeTra.ContactsApp
{
	public class ContactDetailView : MonoBehaviour
	{
		#region Serialized Fields

		[SerializeField, Header("Info")] private TMP_Text _characterName = null;
		[SerializeField] private TMP_Text _characterDescription = null;
		[SerializeField] private RawImage _characterImage = null;
		
		[SerializeField, Header("Alignment")] private TMP_Text _characterAlignment = null;
		[SerializeField] private RawImage _characterAlignmentImage = null;
		
		[SerializeField, Header("Location")] private LocationDetailItemView _mapView = null;
		
		[SerializeField, Header("Quote")] private GameObject _quoteColumn = null;
		[SerializeField] private TMP_Text _characterQuote = null;

		[SerializeField, Header("CYOA")] private GameObject _cyoaColumn = null;
		[SerializeField] private EpisodeDetailListView _episodesList = null;

		[SerializeField, Header("Gallery")] private GameObject _galleryColumn = null;
		[SerializeField] private Transform _polaroidsParent = null;

		[SerializeField, Header("Related Characters")] private RelatedContactsListView _relatedContacts = null;

		#endregion

		#region Construct and Setup

		private ContactsMainView _mainView;
		private Character _character;
		private ImageDownloadSpinner _imageDownloader;
		private ContactPolaroidView.Factory _polaroidViewFactory;
		private GalnoRex.BackendService _backendService;
		private CharacterDetailsViewedSignal.Trigger _viewedTrigger;

		[Inject]
		private void Construct(
			ContactsMainView mainView,
			ImageDownloadSpinner imageDownloader, 
			ContactPolaroidView.Factory polaroidViewFactory,
			GalnoRex.BackendService backendService,
			CharacterDetailsViewedSignal.Trigger viewedTrigger)
		{
			_mainView = mainView;
			_imageDownloader = imageDownloader;
			_polaroidViewFactory = polaroidViewFactory;
			_backendService = backendService;
			_viewedTrigger = viewedTrigger;
		}
		public void ShowChatDetailPage()
		{
			_mainView.ShowChatDetails(_character);
		}

		public void SetCharacter(Character character)
		{
			// Reset scroll position to the top
			var scrollRects = GetComponentsInChildren<UnityEngine.UI.ScrollRect>();
			for (int i = 0; i < scrollRects.Length; ++i)
			{
				scrollRects[i].normalizedPosition = new Vector2(0.0f, 1.0f);
			}

			// Notify server that we are accessing this character's page
			_backendService.CharacterMeet(character.Id);
			// Also Signal that we accessed this character's page
			_viewedTrigger.Fire(character);
			
			SetCharacterInfo(character);
			SetQoute();
			SetAlignment();
			SetPolaroids();
			_relatedContacts.SetRelatedCharacters(character.RelatedCharacters);
			SetMapLocation();
			SetVideos();
		}

		private void SetCharacterInfo(Character character)
		{
			_character = character;
			_characterName.text = character.Name;
			_characterDescription.text = character.Bio;
			_imageDownloader.DownloadTo(_character.FullImage, _characterImage);
		}
		
		private void SetAlignment()
		{
			_characterAlignment.text = _character.Alignment;
			_imageDownloader.DownloadTo(_character.AlignmentImage, _characterAlignmentImage);
		}

		private void SetQoute()
		{
			if (string.IsNullOrEmpty(_character.Quote))
			{
				_quoteColumn.SetActive(false);
			}
			else
			{
				_quoteColumn.SetActive(true);
				_characterQuote.text = $"\" {_character.Quote} \"";
			}
		}

		private void SetMapLocation()
		{
			_mapView.SetLocation(_character.RelatedLocations.FirstOrDefault());
		}
		
		private void SetPolaroids()
		{
			_polaroidsParent.DestroyAllChildren();
			if (_character.Polaroids.Count > 0)
			{
				_galleryColumn.SetActive(true);
				for (var i = 0; i < _character.Polaroids.Count; i++)
				{
					var polaroid = _polaroidViewFactory.Create();
					polaroid.transform.SetParent(_polaroidsParent, false);
					polaroid.GetComponent<ContactPolaroidView>().SetImage(_character.Polaroids[i].url);
				}
			}
			else
			{
				_galleryColumn.SetActive(false);
			}
		}

		private void SetVideos()
		{
			if (_character.RelatedVideos.Any())
			{
				_cyoaColumn.SetActive(true);
				_episodesList.GenerateList(_character);
			}
			else
			{
				_cyoaColumn.SetActive(false);
			}
		}
		#endregion

	}
}
