using System.Collections.Generic;
using CalvaVan.UI;
using Common.Content;
using Common.Repositories;
using UnityEngine;
using Zenject;

namespace SeldeTra.ContactsApp
{
	/// <summary>
	/// Switches the contacts app between its pages. A launch with ContactAppLaunchArgs opens that
	/// contact's details. Chats are kept per character while the app is open.
	/// </summary>
	public class ContactsMainView : MonoBehaviour
	{
		[SerializeField] private PageGroup _pageGroup;
		[SerializeField] private Page _contactDetailPage;
		[SerializeField] private Page _chatDetailPage;
		[SerializeField] private ContactDetailView _contactDetailView;
		[SerializeField] private ChatDetailView _chatDetailView;

		private readonly Dictionary<uint, Conversation> _conversations = new Dictionary<uint, Conversation>();
		private CharacterRepository _characterRepository;
		private QuavaVioDidLaunchWithArgsSignal _didLaunchWithArgsSignal;

		[Inject]
		private void Construct(CharacterRepository characterRepository, QuavaVioDidLaunchWithArgsSignal didLaunchWithArgsSignal)
		{
			_characterRepository = characterRepository;
			_didLaunchWithArgsSignal = didLaunchWithArgsSignal;
			_didLaunchWithArgsSignal.Event += OnLoadedAppWithArgs;
		}

		private void OnDestroy()
		{
			_didLaunchWithArgsSignal.Event -= OnLoadedAppWithArgs;
		}

		/// <summary>
		/// The page is shown before it is filled, so the detail view's scroll reset finds its
		/// active scroll rects.
		/// </summary>
		public void ShowContactDetails(Character character)
		{
			_pageGroup.SetCurrentPage(_contactDetailPage);
			_contactDetailView.SetCharacter(character);
		}

		public void ShowChatDetails(Character character)
		{
			Conversation conversation;
			if (!_conversations.TryGetValue(character.Id, out conversation))
			{
				conversation = new Conversation(character);
				_conversations[character.Id] = conversation;
			}
			ShowChatDetails(conversation);
		}

		public void ShowChatDetails(Conversation conversation)
		{
			_pageGroup.SetCurrentPage(_chatDetailPage);
			_chatDetailView.SetConversation(conversation);
		}

		/// <summary>
		/// Other args, or an id with no matching character, leave the current page as it is.
		/// </summary>
		private void OnLoadedAppWithArgs(QuavaVioLaunchArgs appLaunchArgs)
		{
			var contactArgs = appLaunchArgs as ContactAppLaunchArgs;
			if (contactArgs == null)
			{
				return;
			}
			var character = _characterRepository.GetCharacterById(contactArgs.CharacterId);
			if (character != null)
			{
				ShowContactDetails(character);
			}
		}
	}
}
