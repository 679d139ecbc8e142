// Stand-in for the Unity engine API: Input, Time, Screen, Application, PlayerPrefs, platform info, logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch { public Vector2 position { get; internal set; } }
	public sealed class TouchScreenKeyboard { }

	public static class Input
	{
		internal static Vector3 pos, nextPos;
		internal static bool down, wasDown, nextDown;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		internal static void Advance()
		{
			wasDown = down;
			down = nextDown;
			pos = nextPos;
			keysUp = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition { get { return pos; } }
		/// <summary>
		/// Only button 0 is tracked, so other buttons always read false, whereas Unity reports them
		/// too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static int touchCount { get { return down ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { position = new Vector2(pos.x, pos.y) };
		}
	}

	public static class Time
	{
		internal static float levelStart;
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed 1/30 s, matching the fixed step in EngineHost.Step; Unity measures each frame's
		/// real duration.
		/// </summary>
		public static float deltaTime { get { return 1f / 30; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 320;
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum iPhoneNetworkReachability { NotReachable = 0, ReachableViaWiFiNetwork = 2 }
	public enum iPhoneGeneration { iPhone3GS = 3, iPad1Gen = 7, iPodTouch4Gen = 9, iPhone5S = 18 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.iPhone5S; } }
		public static iPhoneNetworkReachability internetReachability { get { return iPhoneNetworkReachability.ReachableViaWiFiNetwork; } }
	}

	public static class SystemInfo { public static string deviceName { get { return "iPhone"; } } }

	public static class Application
	{
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Always IPhonePlayer in this stub; Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath
		{
			get { string p = Path.Combine(EngineHost.DataPath, "Documents"); Directory.CreateDirectory(p); return p; }
		}

		public static void LoadLevel(string name)
		{
			if (EngineHost.inFrame) EngineHost.pendingLevel = name;
			else EngineHost.LoadScene(name);
		}
		public static AsyncOperation LoadLevelAsync(string levelName) { LoadLevel(levelName); return new AsyncOperation(); }
		/// <summary>
		/// Only reports the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Report?.Invoke("OpenURL: " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			EngineHost.Report?.Invoke("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
			EngineHost.ExternalCallHook?.Invoke(functionName, args);
		}
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			foreach (MonoBehaviour b in EngineHost.mbs.ToArray()) if (b.on) b.Call("OnApplicationQuit", false, null);
		}
	}

	// Typed int/string store, persisted as one JSON file in EngineHost.DataPath ("i:" / "s:" value prefixes).
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> store;
		static string File { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> S
		{
			get
			{
				if (store == null)
					store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return store;
			}
		}

		static string Get(string key, string type) { return S.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null; }
		/// <summary>
		/// Each set or delete writes the whole file at once; Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, string value) { if (value == null) S.Remove(key); else S[key] = value; Save(); }

		public static bool HasKey(string key) { return S.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static void DeleteKey(string key) { Set(key, null); }
		public static void DeleteAll() { S.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(S));
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Prints only when POTTERY_DEBUG is set; Unity always logs the message.
		/// </summary>
		public static void Log(object message) { if (Environment.GetEnvironmentVariable("POTTERY_DEBUG") != null) Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
	}

	public static class Gizmos
	{
		public static Color color { set { } }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GUI { public static void Label(Rect position, string text) { } }
}
