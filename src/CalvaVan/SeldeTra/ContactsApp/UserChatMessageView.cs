/*
 * Builds the chat bubble for messages the user sent: after the shared bubble setup it shows a
 * check mark for delivered messages, and its factory creates one from a message.
 */
using Common.Download;
using Zenject;
using static SeldeTra.ContactsApp.Conversation;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CalvaVan.SeldeTra.ContactsApp
{
	public class UserChatMessageView : ChatMessageBubbleView
	{
		[SerializeField] private GameObject CheckMark = null;

		public override void Construct([InjectOptional] Message message, ChatDetailView detailView)
		{
			if (message == null)
			{
				return;
			}
			base.Construct(message, detailView);
			// Only the Delivered state shows the check mark, so any other state, including None,
			// hides it.
			CheckMark.SetActive(message.State == Message.MessageState.Delivered);
		}
		
		public class Factory : Factory<Message, UserChatMessageView> { }
	}
}
