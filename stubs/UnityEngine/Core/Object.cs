// Stand-in for the Unity engine: Object (fake null, instance ids, Instantiate deep clone, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		[NonSerialized] internal int _id = ++_nextId;
		[NonSerialized] internal bool _destroyed, _destroyQueued;
		internal string _name = "";

		public string name
		{
			get { return this is Component c && c._go != null ? c._go._name : _name; }
			set { if (this is Component c && c._go != null) c._go._name = value; else _name = value; }
		}

		public int GetInstanceID() { return _id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return _id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }

		static bool Dead(Object o) { return (object)o == null || o._destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static Object Instantiate(Object original) { return Instantiate(original, null); }

		public static Object Instantiate(Object original, Transform parent)
		{
			// Unlike Unity, this stub copies every instance field that is not marked
			// NonSerialized, private ones included. Unity copies only public fields and fields
			// marked SerializeField.
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var go = (original as GameObject) ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var root = Build(go, map);
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			root.name = go.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			root.SetActive(go.activeSelf);
			return (Object)map[original];
		}

		static GameObject Build(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { _active = false, tag = src.tag };
			map[src] = g;
			if (src.transform is RectTransform) g.AddComponent<RectTransform>();
			map[src.transform] = g.transform;
			foreach (var c in src._components)
			{
				if (c is Transform) continue;
				var n = (Component)New(c.GetType());
				g.Attach(n);
				map[c] = n;
			}
			foreach (var ch in src.transform._children)
			{
				var cg = Build(ch.gameObject, map);
				cg.transform.SetParent(g.transform, false);
				cg._active = ch.gameObject._active;
			}
			return g;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(dst, Map(f.GetValue(src), f.GetValue(dst), map));
		}

		static object Map(object v, object current, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), null, map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (var e in (IList)v) l.Add(Map(e, null, map));
				return l;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				var n = New(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			// Unity does not serialize other collections: the clone keeps its own.
			return v is IEnumerable ? current : v;
		}

		public static void Destroy(Object obj)
		{
			if (!obj || obj._destroyQueued) return;
			obj._destroyQueued = true;
			Engine._toDestroy.Add(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in Engine._objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (var c in go.GetComponents<Component>()) if (c is T t && !(c is Behaviour b && !b.enabled)) found.Add(t);
			}
			return found.ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = (target as GameObject) ?? (target as Component)?.gameObject;
			// For a child object, this stub moves its whole root hierarchy into the
			// DontDestroyOnLoad scene. Unity logs a warning instead and keeps only root objects.
			if (go != null) go.transform.root.gameObject._scene = SceneManagement.SceneManager._dontDestroy;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
			else if (!(obj is Transform)) obj._destroyed = true;
		}
	}
}
