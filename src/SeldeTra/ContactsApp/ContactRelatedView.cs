/*
 * A related-character tile. It shows the name and contact image only when the character is
 * unlocked and the tutorial job is completed, and otherwise shows no name and the locked image.
 * Its button's click event is exposed for callers to subscribe to.
 */
using Common.Content;
using Common.Download;
using Common.User;
using SeldeTra.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ContactsApp
{
	public class ContactRelatedView : MonoBehaviour
	{
		[SerializeField] private TMP_Text _text = null;
		[SerializeField] private RawImage _image = null;
		[SerializeField] private Button _button = null;

		private Character _character;
		private ImageDownloadSpinner _imageDownloader;

		/// <summary>
		/// Returns the button's own event, so listeners added here go directly onto the button.
		/// </summary>
		public UnityEvent OnClick
		{
			get { return _button.onClick; }
		}

		[Inject]
		private void Construct(
			[InjectOptional] Character character,
			ImageDownloadSpinner imageDownloader,
			PlayerController playerController,
			TutorialController tutorialController)
		{
			if (character == null)
			{
				return;
			}
			_character = character;

			// Both conditions must hold, so an unlocked character still looks locked until the
			// tutorial job is completed.
			var isVisible = playerController.IsItemUnlocked(character) && tutorialController.HasCompletedTutorialJob;
			_text.SetText(isVisible ? _character.Name : string.Empty);
			imageDownloader.DownloadTo(isVisible ? _character.ContactImage : _character.LockedContactImage, _image);
		}

		public class Factory : Factory<Character, ContactRelatedView> { }
	}
}
