// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and the message lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal bool _active = true;
		internal readonly List<Component> _components = new List<Component>();
		internal SceneData _scene;
		/// <summary>
		/// A plain field that takes any string in this stub; in Unity, tag is a property, and
		/// setting a tag not defined in the project throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			_name = name;
			_scene = SceneManager.Current;
			Attach(new Transform());
			Engine._objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && !_destroyed && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }
		public Scene scene { get { return new Scene(transform.root.gameObject._scene); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) Propagate(!was);
		}

		internal void Propagate(bool on)
		{
			foreach (var c in _components.ToArray())
			{
				if (on != activeInHierarchy) return;
				if (c is MonoBehaviour mb) { if (on) mb.Activate(); else mb.Deactivate(); }
			}
			foreach (var ch in transform._children.ToArray())
				if (ch.gameObject._active && ch._parent == transform) ch.gameObject.Propagate(on);
		}

		internal void Attach(Component c)
		{
			c._go = this;
			if (c is Transform && _components.Count > 0) _components[0] = c; else _components.Add(c);
			if (c is MonoBehaviour mb) Engine._behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(transform)) return transform;
				var old = transform;
				var rt = (Transform)Activator.CreateInstance(type, true);
				rt._lp = old._lp; rt._lr = old._lr; rt._ls = old._ls;
				rt._parent = old._parent;
				rt._children = old._children;
				foreach (var ch in rt._children) ch._parent = rt;
				if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
				Attach(rt);
				old._destroyed = true;
				return rt;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in _components) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in _components) if (c is T t && !c._destroyed) l.Add(t);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			l.AddRange(GetComponents<T>());
			foreach (var ch in transform._children) ch.gameObject.Collect(l, includeInactive);
		}
		/// <summary>
		/// This stub returns matches from inactive parents too, while Unity's parameterless
		/// GetComponentInParent returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t._parent)
			{
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb) mb.Teardown();
			_components.Remove(c);
			c._destroyed = true;
		}

		internal void DestroyNow()
		{
			if (activeInHierarchy) { _active = false; Propagate(false); }
			_active = false;
			foreach (var c in _components.ToArray()) if (c is MonoBehaviour mb) mb.Teardown();
			foreach (var ch in transform._children.ToArray()) ch.gameObject.DestroyNow();
			var p = transform._parent;
			if (p != null) p._children.Remove(transform);
			foreach (var c in _components) c._destroyed = true;
			_destroyed = true;
			Engine._objects.Remove(this);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go.transform; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb._awoken && _go.activeInHierarchy) { if (value) mb.Enable(); else mb.Disable(); }
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _go != null && _go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _live, _started, _startQueued;

		internal void Activate()
		{
			if (_destroyed) return;
			if (!_awoken)
			{
				_awoken = true;
				Messages.Call(this, Messages.Awake);
				if (_destroyed || !_go.activeInHierarchy) return;
			}
			if (_enabled) Enable();
		}
		internal void Enable()
		{
			if (_live) return;
			_live = true;
			Messages.Call(this, Messages.OnEnable);
			if (!_started && !_startQueued) { _startQueued = true; Engine._toStart.Add(this); }
		}
		internal void Disable()
		{
			if (!_live) return;
			_live = false;
			Messages.Call(this, Messages.OnDisable);
		}
		internal void Deactivate() { Disable(); StopAllCoroutines(); }
		internal void Teardown()
		{
			if (_destroyed) return;
			Deactivate();
			if (_awoken) Messages.Call(this, Messages.OnDestroy);
			_destroyed = true;
			Engine._behaviours.Remove(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (_destroyed || !_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = this, _routine = routine };
			Engine._coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (var c in Engine._coroutines.ToArray()) if (c._owner == this) c.Stop();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(so, Messages.Awake);
			Messages.Call(so, Messages.OnEnable);
			return so;
		}
	}

	// Finds the Unity messages (private, protected or override) once per type.
	static class Messages
	{
		internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6;
		/// <summary>
		/// Only these seven messages are ever sent; Unity also sends others, such as FixedUpdate,
		/// OnValidate, OnApplicationQuit and OnTriggerEnter, which never run in this stub.
		/// </summary>
		static readonly string[] Names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
		static readonly Dictionary<Type, MethodInfo[]> Cache = new Dictionary<Type, MethodInfo[]>();

		internal static MethodInfo Find(Type type, int msg)
		{
			if (!Cache.TryGetValue(type, out var ms))
			{
				Cache[type] = ms = new MethodInfo[Names.Length];
				for (int i = 0; i < Names.Length; i++)
					for (var t = type; ms[i] == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
						ms[i] = t.GetMethod(Names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			return ms[msg];
		}

		internal static object Call(object target, int msg)
		{
			var m = Find(target.GetType(), msg);
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}
}
