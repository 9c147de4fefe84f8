/*
 * Builds the chat bubble for received messages: when Zenject injects no message it stops early,
 * otherwise it runs the shared bubble setup, and its factory creates one from a message.
 */
using Common.Download;
using Zenject;
using static SeldeTra.ContactsApp.Conversation;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CalvaVan.SeldeTra.ContactsApp
{
	public class BotChatMessageView : ChatMessageBubbleView
	{
		public override void Construct([InjectOptional] Message _message, ChatDetailView detailView)
		{
			if (_message == null)
			{
				return;
			}
			base.Construct(_message, detailView);
		}

		public class Factory : Factory<Message, BotChatMessageView> { }
	}
}
