using System;
using System.Collections.Generic;
using Common.Content;

namespace SeldeTra.ContactsApp
{
	/// <summary>
	/// A chat with one character, oldest message first.
	/// </summary>
	public class Conversation
	{
		public Conversation(Character recipient)
		{
			Recipient = recipient;
			Messages = new List<Message>();
		}

		public Character Recipient { get; private set; }
		public List<Message> Messages { get; private set; }

		public void Add(Message message)
		{
			Messages.Add(message);
		}

		/// <summary>
		/// The newest message's text, or an empty string before the first message.
		/// </summary>
		public string GetLastMessage()
		{
			return Messages.Count == 0 ? string.Empty : Messages[Messages.Count - 1].Text;
		}

		public class Message
		{
			public enum MessageState
			{
				None,
				Delivered
			}

			public Message(string text, DateTimeOffset time, bool isRecievedMessage, MessageState state)
			{
				Text = text;
				Time = time;
				IsRecievedMessage = isRecievedMessage;
				State = state;
			}

			public string Text { get; private set; }
			public DateTimeOffset Time { get; private set; }
			public bool IsRecievedMessage { get; private set; }
			public MessageState State { get; private set; }
			/// <summary>
			/// Measured bubble height; 0 until the bubble has been measured.
			/// </summary>
			public float CellSize { get; set; }
		}
	}
}
