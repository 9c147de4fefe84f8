/*
 * A contact list row for one character. It shows the name, short bio and contact image when the
 * player has unlocked that character, and a localized locked label with the locked image
 * otherwise. It subscribes to the content-updated signal between Start and OnDestroy and refreshes
 * only when the signal's id matches its character. Opening the row runs the show-details command
 * with its character.
 */
using Common.Content;
using Common.Download;
using Common.User;
using EnhancedUI.EnhancedScroller;
using Localization;
using SeldeTra.History;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ContactsApp
{
	public class ContactListItemView : EnhancedScrollerCellView
	{
		[SerializeField] private RawImage _characterImage = null;
		[SerializeField] private TMP_Text _characterName = null;
		[SerializeField] private TMP_Text _characterDescription = null;

		private Character _character;
		private ContentUpdatedSignal _contentUpdatedSignal;
		private PlayerController _playerController;
		private ImageDownloadSpinner _imageDownloader;
		private ShowCharacterDetailsCommand _showCharacterDetailsCommand;

		/// <summary>
		/// Injected as a field, so it is available before Construct calls UpdateState.
		/// </summary>
		[Inject] private Localizer _localizer = null;

		[Inject]
		public void Construct(
			Character character,
			PlayerController playerController,
			ImageDownloadSpinner imageDownloader,
			ContentUpdatedSignal contentUpdatedSignal,
			ShowCharacterDetailsCommand showCharacterDetailsCommand)
		{
			_contentUpdatedSignal = contentUpdatedSignal;
			_playerController = playerController;
			_imageDownloader = imageDownloader;
			_character = character;
			_showCharacterDetailsCommand = showCharacterDetailsCommand;
			// The image starts disabled while UpdateState requests the picture into it.
			_characterImage.enabled = false;
			UpdateState();
		}

		private void Start()
		{
			// Subscribing in Start and removing the same handler in OnDestroy keeps destroyed rows
			// from receiving updates.
			_contentUpdatedSignal.Event += HandleContentUpdate;
		}

		private void OnDestroy()
		{
			_contentUpdatedSignal.Event -= HandleContentUpdate;
		}

		public void ShowDetailPage()
		{
			_showCharacterDetailsCommand.Execute(_character);
		}

		private void HandleContentUpdate(uint id)
		{
			// The signal carries a content id, and only the row whose character has that id
			// refreshes.
			if (id == _character.Id)
			{
				UpdateState();
			}
		}

		private void UpdateState()
		{
			if (_character == null)
			{
				return;
			}

			var isUnlocked = _playerController.IsItemUnlocked(_character);
			name = _character.Name;
			// Locked characters show a localized placeholder name and an empty description, so no
			// details show before unlocking.
			_characterName.text = isUnlocked ? _character.Name : _localizer["generic_description_content_locked"];
			_characterDescription.text = isUnlocked ? _character.ShortBio : string.Empty;
			_imageDownloader.DownloadTo(isUnlocked ? _character.ContactImage : _character.LockedContactImage, _characterImage);
		}

		public class Factory : Factory<Character, ContactListItemView> { }
	}
}
