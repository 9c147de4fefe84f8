// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>). Runtime listeners are not serialized.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase<TAction> where TAction : Delegate
	{
		[NonSerialized] readonly List<TAction> _calls = new List<TAction>();

		public void AddListener(TAction call) { _calls.Add(call); }
		public void RemoveListener(TAction call) { _calls.RemoveAll(c => c.Equals(call)); }
		public void RemoveAllListeners() { _calls.Clear(); }
		protected TAction[] Calls { get { return _calls.ToArray(); } }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		/// <summary>
		/// Only listeners added with AddListener run here; Unity's Invoke also calls persistent
		/// listeners set up in the inspector.
		/// </summary>
		public void Invoke() { foreach (var c in Calls) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (var c in Calls) c(arg0); }
	}
}
