// Stand-in for the Unity engine: the host's frame loop (Engine), Time, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Host-only: Unity has no public call to advance a frame.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<Object> _toDestroy = new List<Object>();
		internal static bool _inStep;

		public static event Action Updated, LateUpdated, Resetting;

		/// <summary>
		/// Each call is one frame with a deltaTime fixed by the host; unlike Unity, no FixedUpdate
		/// or rendering runs, only Start, Update, LateUpdate, coroutines and deferred destroys.
		/// </summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			_inStep = true;
			try
			{
				Time.Advance(deltaTime);
				// Behaviours awake before this frame start before a scene requested meanwhile loads; its own start after.
				RunStarts();
				SceneManager.Tick();
				RunStarts();
				Send(Messages.Update);
				RunCoroutines(false);
				Raise(Updated);
				Send(Messages.LateUpdate);
				Raise(LateUpdated);
				RunCoroutines(true);
				while (_toDestroy.Count > 0)
				{
					var o = _toDestroy[0];
					_toDestroy.RemoveAt(0);
					Object.DestroyNow(o);
				}
			}
			finally { _inStep = false; }
		}

		/// <summary>Host-only: the device suspends (true) or resumes (false) the application; sends OnApplicationPause(bool) to live behaviours.</summary>
		public static void SetApplicationPaused(bool paused)
		{
			foreach (var mb in _behaviours.ToArray())
			{
				if (!mb._live || mb._destroyed) continue;
				for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					var m = t.GetMethod("OnApplicationPause", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
					if (m == null) continue;
					try { m.Invoke(mb, new object[] { paused }); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
					break;
				}
			}
		}

		static void RunStarts()
		{
			while (_toStart.Count > 0)
			{
				var mb = _toStart[0];
				_toStart.RemoveAt(0);
				mb._startQueued = false;
				if (mb._destroyed || mb._started || !mb._live) continue;
				mb._started = true;
				if (Messages.Call(mb, Messages.Start) is IEnumerator e) mb.StartCoroutine(e);
			}
		}

		static void Send(int msg)
		{
			foreach (var mb in _behaviours.ToArray())
				if (mb._live && mb._started && !mb._destroyed && Messages.Find(mb.GetType(), msg) != null) Messages.Call(mb, msg);
		}

		static void Raise(Action a)
		{
			if (a == null) return;
			foreach (Action h in a.GetInvocationList())
				try { h(); } catch (Exception e) { Debug.LogException(e); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in _coroutines.ToArray())
			{
				if (c._done) continue;
				var w = c._wait;
				if (endOfFrame != w is WaitForEndOfFrame || w is Coroutine) continue;
				if (!endOfFrame && (c._frame == Time.frameCount || w is WaitForSeconds && Time.time < c._resumeAt || w is AsyncOperation ao && !ao.isDone)) continue;
				c.Advance();
			}
		}

		/// <summary>Test isolation: destroys every object at once, unloads all scenes, resets Time, Input, PlayerPrefs and Random.</summary>
		public static void Reset()
		{
			Raise(Resetting);
			foreach (var go in _objects.ToArray()) if (go.transform._parent == null) go.DestroyNow();
			foreach (var o in _toDestroy) Object.DestroyNow(o);
			_objects.Clear(); _behaviours.Clear(); _toStart.Clear(); _coroutines.Clear(); _toDestroy.Clear();
			SceneManager.ResetAll();
			Time.ResetAll();
			Input.ResetAll();
			PlayerPrefs.DeleteAll();
			Random.seed = 0;
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Unity reads a real clock here, but this stub advances it only through Step, so it is the
		/// sum of the dt values passed; sixty default steps give about 1.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			// Unity caps deltaTime at Time.maximumDeltaTime, but here it is dt times timeScale
			// with no cap, so Step(1f) at timeScale 2 gives a deltaTime of 2.
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			frameCount++;
		}
		internal static void ResetAll() { time = deltaTime = unscaledDeltaTime = unscaledTime = 0; timeScale = 1; frameCount = 0; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _wait;
		internal Coroutine _waiter;
		internal int _frame;
		internal float _resumeAt;
		internal bool _done;

		internal Coroutine() { }

		internal void Advance()
		{
			while (true)
			{
				_wait = null;
				bool more;
				try { more = _routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (_done) return;
				if (!more) { Finish(); return; }
				var y = _routine.Current;
				if (y is IEnumerator inner) y = _owner.StartCoroutine(inner);
				if (_done) return;
				_frame = Time.frameCount;
				if (y is Coroutine c)
				{
					if (c._done) continue;
					c._waiter = this;
				}
				else if (y is WaitForSeconds ws) _resumeAt = Time.time + ws._seconds;
				_wait = y;
				return;
			}
		}

		internal void Stop() { _done = true; Engine._coroutines.Remove(this); }

		void Finish()
		{
			Stop();
			var p = _waiter;
			_waiter = null;
			if (p != null && !p._done && p._wait == this) p.Advance();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}
