/*
 * Shows one conversation in an EnhancedScroller and feeds it cells, picking the bot or user bubble
 * factory for each message. Heights come from each message's cached CellSize. When a bubble
 * measures itself it calls SetCellView, which stores the height and schedules a deferred reload.
 * SetConversation and AddMessage also schedule that reload, and LateUpdate counts down frames
 * before rebuilding the scroller and jumping to the newest message.
 */
using System;
using EnhancedUI.EnhancedScroller;
using TMPro;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using CalvaVan.SeldeTra.ContactsApp;
using SeldeTra.ContactsApp;
using static SeldeTra.ContactsApp.Conversation;
using UnityEngine.Assertions;
using Common.Download;

public class ChatDetailView : MonoBehaviour, IEnhancedScrollerDelegate
{
	[SerializeField] private EnhancedScroller _enhancedScroller = null;
	[SerializeField] private TMP_Text _characterName = null;
	[SerializeField] private RawImage _characterImage = null;
	[SerializeField] private TMP_InputField _inputField = null;
	
	private UserChatMessageView.Factory _userChatMessageFactory;
	private BotChatMessageView.Factory _botChatMessageFactory;
	private Conversation _conversation;
	private ImageDownloadSpinner _imageDownloader;
	
	/// <summary>
	/// -1 means no reload is pending. Setting it to 1 delays the reload one frame: the first
	/// LateUpdate drops it to 0, and the next reloads and drops it back to -1.
	/// </summary>
	private int _reloadScrollerFrameCountLeft = -1;

	#region Construct and Setup Methods

	[Inject]
	private void Construct(
		ImageDownloadSpinner imageDownloader,
		UserChatMessageView.Factory userChatMessageFactory,
		BotChatMessageView.Factory botChatMessageFactory)
	{
		_imageDownloader = imageDownloader;
		_userChatMessageFactory = userChatMessageFactory;
		_botChatMessageFactory = botChatMessageFactory;
	}

	private void Start()
	{
		_enhancedScroller.Delegate = this;
	}
	
	private void LateUpdate()
	{
		if (_reloadScrollerFrameCountLeft != -1)
		{
			if (_reloadScrollerFrameCountLeft < 1)
			{
				// Extra ReloadData is required here to snap to the bottom
				_enhancedScroller.ReloadData();
				_enhancedScroller.ReloadData();
				// Offsets of 1 line up the end of the last message with the bottom edge of the
				// scroller.
				_enhancedScroller.JumpToDataIndex(_conversation.Messages.Count - 1, 1, 1, true);
			}
			_reloadScrollerFrameCountLeft--;
		}
	}
	
	#endregion

	#region Public Methods
	
	public void SetConversation(Conversation conversation)
	{
		_conversation = conversation;
		_characterName.text = conversation.Recipient.Name;
		var rectTransform = _enhancedScroller.GetComponent<RectTransform>();
		var oldDimensions = rectTransform.sizeDelta;
		// Stretching the height for this one reload puts every message inside the visible range.
		// That way a cell view is built for each message, not just the ones on screen, before the
		// real size is restored.
		rectTransform.sizeDelta = new Vector2(oldDimensions.x, float.MaxValue);
		_enhancedScroller.ReloadData();
		rectTransform.sizeDelta = oldDimensions;
		// The bubbles measure their height a frame later, so the final reload and the jump to the
		// bottom are deferred.
		_reloadScrollerFrameCountLeft = 1;
		_imageDownloader.DownloadTo(_conversation.Recipient.ContactImage, _characterImage);
	}

	public void AddMessage()
	{
		var inputedText = _inputField.text;
		// The field is cleared before the check, so whitespace-free empty input also just resets
		// it.
		_inputField.text = string.Empty; // Reset
		if (!string.IsNullOrEmpty(inputedText))
		{
			// false marks the message as not received, so it gets a user bubble, and state None
			// keeps its check mark hidden.
			_conversation.Add(new Message(
				inputedText, DateTimeOffset.Now, false, Message.MessageState.None));
			// Reusing SetConversation rebuilds the scroller with the new message and scrolls to
			// it.
			SetConversation(_conversation);
		}
	}

	public void SetCellView(int dataIndex, float cellSize)
	{
		// dataIndex is the bubble's scroller index, which matches its position in Messages.
		_conversation.Messages[dataIndex].CellSize = cellSize;
		_reloadScrollerFrameCountLeft = 1;
	}
	
	#endregion
	
	#region EnhancedScroller_ImplementioN

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// No cells are shown until SetConversation has supplied a conversation.
		return _conversation == null ? 0 : _conversation.Messages.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return _conversation.Messages[dataIndex].CellSize;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{ 
		var messsage = _conversation.Messages.ElementAtCycled(dataIndex);
		
		ChatMessageBubbleView messageView;
		// Received messages use the bot bubble and all others use the user bubble; both share the
		// ChatMessageBubbleView base.
		if (messsage.IsRecievedMessage)
		{
			// if bot sent it
			messageView = _botChatMessageFactory.Create(messsage);
		}
		else
		{
			// if user sent it
			messageView = _userChatMessageFactory.Create(messsage);
		}
		return messageView;
	}

	#endregion
}
