// Stand-in for the Unity engine: static services (Random, Debug, PlayerPrefs, Application, Input, Screen, Resources, Handheld, Gizmos, GUILayout).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		static uint _x, _y, _z, _w;
		static int _seed;
		static Random() { seed = 0; }

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _x = (uint)value; _y = _x * 1812433253u + 1; _z = _y * 1812433253u + 1; _w = _z * 1812433253u + 1; }
		}

		static uint Next()
		{
			uint t = _x ^ (_x << 11);
			_x = _y; _y = _z; _z = _w;
			return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
		}
		public static float value { get { return (float)(Next() / (double)uint.MaxValue); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? min + (int)(Next() % (uint)(max - min)) : max + 1 + (int)(Next() % (uint)(min - max));
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Host: every line logged, in order ("Error: ..." / "Warning: ..." / plain).</summary>
		public static readonly List<string> History = new List<string>();
		public static event Action<LogType, string> Logged;
		public static bool Echo = true;

		static void Write(LogType type, string msg)
		{
			var line = type == LogType.Log ? msg : type + ": " + msg;
			lock (History) History.Add(line);
			if (Echo) Console.WriteLine(line);
			Logged?.Invoke(type, msg);
			Application.RaiseLogMessage(msg, type);
		}
		public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception?.ToString()); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void DeleteAll() { _values.Clear(); }
		/// <summary>
		/// Save does nothing here, and the values live only in memory while the process runs. Unity
		/// writes them to persistent storage.
		/// </summary>
		public static void Save() { }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public static bool isEditor { get; set; }
		public static string version { get; set; } = "1.0";
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		/// <summary>Host: the URLs passed to OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>
		/// Records the URL and logs it but opens nothing, unlike Unity, which hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Passes an empty stack trace, unlike Unity, which supplies the trace of the logging call.
		/// </summary>
		internal static void RaiseLogMessage(string message, LogType type) { logMessageReceived?.Invoke(message, string.Empty, type); }
	}

	public enum KeyCode { None = 0, Space = 32, A = 97 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Input the host sets: SetKey, SetMouseButton, mousePosition, SetTouches. Down flags last one frame.</summary>
	public static class Input
	{
		static readonly Dictionary<int, int> _held = new Dictionary<int, int>();
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static bool anyKey { get { return _held.Count > 0 || _touches.Length > 0; } }
		public static bool GetKey(KeyCode key) { return _held.ContainsKey((int)key); }
		public static bool GetKeyDown(KeyCode key) { return Down((int)key); }
		public static bool GetMouseButton(int button) { return _held.ContainsKey(-1 - button); }
		public static bool GetMouseButtonDown(int button) { return Down(-1 - button); }
		static bool Down(int code) { return _held.TryGetValue(code, out var f) && f == Time.frameCount; }

		public static void SetKey(KeyCode key, bool held) { Set((int)key, held); }
		public static void SetMouseButton(int button, bool held) { Set(-1 - button, held); }
		static void Set(int code, bool held)
		{
			if (!held) _held.Remove(code);
			else if (!_held.ContainsKey(code)) _held[code] = Time.frameCount + (Engine._inStep ? 0 : 1);
		}
		public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }
		internal static void ResetAll() { _held.Clear(); _touches = new Touch[0]; mousePosition = default(Vector3); }
	}

	public static class Screen
	{
		/// <summary>
		/// Width, height and dpi are plain settable values with fixed starting numbers here. In
		/// Unity they report the real screen, and width and height cannot be set.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 420;
	}

	public static class Resources
	{
		/// <summary>Every path holds a blank asset of the asked type, named after the path; a clip lasts 1 s.</summary>
		public static T Load<T>(string path) where T : Object
		{
			var asset = typeof(T) == typeof(AudioClip) ? AudioClip.Create(path, 44100, 1, 44100, false)
				: typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? ScriptableObject.CreateInstance(typeof(T))
				: (Object)Activator.CreateInstance(typeof(T), true);
			// A path with no asset behind it still yields a blank asset here, where Unity's
			// Resources.Load returns null.
			asset.name = path;
			return (T)asset;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1, isDone = true }; }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// Only logs the path and plays nothing, then reports success.
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}
	}

	public static class Gizmos { public static void DrawIcon(Vector3 center, string name, bool allowScaling) { } }
	public static class GUILayout { public static void Label(string text) { } }
}
