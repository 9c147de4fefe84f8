/*
 * Feeds an EnhancedScroller from an array of conversations, with a fixed row height. Each row is
 * built through the ChatListItemView factory for its conversation. The array starts empty in
 * Start, so the list shows no rows unless something fills the array.
 */
using System;
using EnhancedUI.EnhancedScroller;
using Zenject;
using CalvaVan.SeldeTra.ContactsApp;
using SeldeTra.ContactsApp;
using UnityEngine;

public class ChatListView : MonoBehaviour, IEnhancedScrollerDelegate
{
	[SerializeField] private EnhancedScroller _enhancedScroller = null;
	
	private ChatListItemView.Factory _chatListItemViewFactory;
	
	private Conversation[] _conversationCollection;

	/// <summary>
	/// Every row uses this height regardless of content.
	/// </summary>
	private const float CellHeight = 142.0f;
	
	[Inject]
	private void Construct(ChatListItemView.Factory chatListItemViewFactory)
	{
		_chatListItemViewFactory = chatListItemViewFactory;
	}

	private void Start()
	{
		// The array is set before the delegate and the reload, so the scroller's first query sees
		// zero cells instead of null.
		_conversationCollection = new Conversation[0];
		_enhancedScroller.Delegate = this;
		_enhancedScroller.ReloadData();
	}

	#region EnhancedScroller_Implemention

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		if (_conversationCollection == null) return 0;
		return _conversationCollection.Length;
	}
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return CellHeight;
	}
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{   
		// Each call creates a new row from the factory, with the conversation injected into its
		// Construct.
		var conversation = _conversationCollection.ElementAtCycled(dataIndex);
		var chat = _chatListItemViewFactory.Create(conversation);
		return chat;
	}

	#endregion
}
