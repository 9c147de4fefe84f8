/*
 * A row in the conversation list that shows a conversation's recipient name, picture and last
 * message, and hands that conversation to the main contacts view when opened.
 */
using Common.Download;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using TMPro;
using SeldeTra.ContactsApp;

namespace CalvaVan.SeldeTra.ContactsApp
{
	internal class ChatListItemView : EnhancedScrollerCellView
	{
		[SerializeField] private RawImage _characterImage = null;
		[SerializeField] private TMP_Text _characterName = null;
		[SerializeField] private TMP_Text _conversationText = null;

		private ContactsMainView _mainView;
		private Conversation _conversation;

		#region Construction and Setup Methods
		
		[Inject]
		public void Construct(
			[InjectOptional] Conversation conversation, ImageDownloadSpinner imageDownloader,
			ContactsMainView mainview)
		{
			// The message is optional for injection, so setup stops here when none is supplied.
			if (conversation == null)
			{
				return;
			}
			_conversation = conversation;
			_mainView = mainview;
			
			// The GameObject is renamed after the recipient, which makes rows identifiable in the
			// scene hierarchy.
			name = conversation.Recipient.Name;
			_characterName.text = conversation.Recipient.Name;
			_conversationText.text = conversation.GetLastMessage();
			imageDownloader.DownloadTo(conversation.Recipient.ContactImage, _characterImage);
		}

		#endregion
		
		#region Chat Methods
		
		/// <summary>
		/// This relies on Construct having run with a conversation, since both fields are set only
		/// there.
		/// </summary>
		public void ShowChatDetails()
		{
			_mainView.ShowChatDetails(_conversation);
		}
		#endregion
		
		public class Factory : Factory<Conversation, ChatListItemView> { }
	}
}
