// Stand-in for the Unity engine: UnityEngine.SceneManagement (loaded scene list; the host builds a scene's objects in sceneLoaded).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		internal string Name;
		internal bool Loaded = true;
	}

	public struct Scene
	{
		internal readonly SceneData _data;
		internal Scene(SceneData data) { _data = data; }

		public string name { get { return _data?.Name; } }
		public bool isLoaded { get { return _data != null && _data.Loaded; } }
		public bool IsValid() { return _data != null; }
	}

	public static class SceneManager
	{
		sealed class Pending { internal string Name; internal LoadSceneMode Mode; internal AsyncOperation Op; }

		static readonly List<SceneData> _scenes = new List<SceneData>();
		static readonly List<Pending> _pending = new List<Pending>();
		static SceneData _active, _loading;
		internal static readonly SceneData _dontDestroy = new SceneData { Name = "DontDestroyOnLoad" };

		static SceneManager() { ResetAll(); }

		/// <summary>Raised after a scene is registered as loaded; objects created by the handlers belong to it.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		/// <summary>Raised after a scene's objects are destroyed and it is no longer loaded.</summary>
		public static event UnityAction<Scene> sceneUnloaded;

		internal static SceneData Current { get { return _loading ?? _active; } }
		public static int sceneCount { get { return _scenes.Count; } }
		public static Scene GetSceneAt(int index) { return new Scene(_scenes[index]); }
		public static Scene GetActiveScene() { return new Scene(_active); }
		public static Scene GetSceneByName(string name) { return new Scene(_scenes.Find(s => s.Name == name)); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			_active = scene._data;
			return true;
		}

		/// <summary>Carried out at the start of the next Engine.Step, as in Unity.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			_pending.Add(new Pending { Name = sceneName, Mode = mode });
		}

		/// <summary>Progress reaches 0.9 over two frames and holds there while allowSceneActivation is false.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			_pending.Add(new Pending { Name = sceneName, Mode = mode, Op = op });
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			var s = _scenes.Find(x => x.Name == sceneName);
			// This stub also unloads the last loaded scene, which can leave no active scene. Unity
			// refuses to unload the last loaded scene.
			if (s == null) return false;
			Unload(s);
			return true;
		}

		static void Unload(SceneData s)
		{
			foreach (var go in Engine._objects.ToArray())
				if (go.transform._parent == null && go._scene == s) go.DestroyNow();
			s.Loaded = false;
			_scenes.Remove(s);
			if (_active == s) _active = _scenes.Count > 0 ? _scenes[0] : null;
			if (sceneUnloaded != null) sceneUnloaded(new Scene(s));
		}

		internal static void Tick()
		{
			foreach (var p in _pending.ToArray())
			{
				if (p.Op != null)
				{
					bool ready = p.Op.progress >= 0.9f;
					p.Op.progress = Math.Min(0.9f, p.Op.progress + 0.45f);
					if (!ready || !p.Op.allowSceneActivation) continue;
				}
				_pending.Remove(p);
				Load(p.Name, p.Mode);
				if (p.Op != null) { p.Op.progress = 1; p.Op.isDone = true; }
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) foreach (var s in _scenes.ToArray()) Unload(s);
			var d = new SceneData { Name = name };
			_scenes.Add(d);
			if (mode == LoadSceneMode.Single || _active == null) _active = d;
			var prev = _loading;
			_loading = d;
			try
			{
				if (sceneLoaded != null)
					foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
						try { h(new Scene(d), mode); } catch (Exception e) { Debug.LogException(e); }
			}
			finally { _loading = prev; }
		}

		internal static void ResetAll()
		{
			_scenes.Clear();
			_pending.Clear();
			_scenes.Add(_active = new SceneData { Name = "Default" });
			_loading = null;
			sceneLoaded = null;
			sceneUnloaded = null;
		}
	}
}
