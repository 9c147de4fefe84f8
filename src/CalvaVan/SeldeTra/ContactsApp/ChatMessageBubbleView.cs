using System.Collections;
using System.Collections.Generic;
using TMPro;
using EnhancedUI.EnhancedScroller;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using static SeldeTra.ContactsApp.Conversation;
using UnityEngine.Assertions;

namespace CalvaVan.SeldeTra.ContactsApp
{
	public class ChatMessageBubbleView : EnhancedScrollerCellView
	{
		[SerializeField] protected TMP_Text ChatMessageText = null;
		[SerializeField] protected TMP_Text SendTimeText = null;
		
		[Inject]
		public virtual void Construct(Message message, ChatDetailView detailView)
		{
			name = "Message";
			ChatMessageText.text = message.Text;
			SendTimeText.text = $"{message.Time:HH:mm}";
			
			// A CellSize of 0 means the bubble has not been measured yet. Once measured, the size
			// is cached on the message, so later rebuilds skip this step. The bubble is injected
			// while still inactive, so the measuring runs on the (active) detail view.
			if (message.CellSize == 0)
			{
				detailView.StartCoroutine(SetCellSize(detailView));
			}
		}

		private IEnumerator SetCellSize(ChatDetailView detailView)
		{
			// Waits a frame so TMP lays out the text before preferredHeight is read. The extra 80
			// covers padding and the time label.
			yield return 1;
			detailView.SetCellView(dataIndex, ChatMessageText.preferredHeight + 80.0f);
		}
	}
}
