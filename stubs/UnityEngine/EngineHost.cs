// Stand-in for the Unity engine API: the host interface (not Unity API) - scenes, the player loop, input, prefabs, resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string DataPath = Environment.GetEnvironmentVariable("POTTERY_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
		internal static readonly string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Action<string> Report = Console.WriteLine;
		public static Action<string, object[]> ExternalCallHook;
		public static bool QuitRequested;
		public static string CurrentScene { get; private set; }

		internal static List<GameObject> objs = new List<GameObject>(), prefabs = new List<GameObject>();
		internal static List<MonoBehaviour> mbs = new List<MonoBehaviour>();
		internal static List<Coroutine> cors = new List<Coroutine>();
		internal static List<Timer> timers = new List<Timer>();
		internal static bool loading, inFrame;
		internal static long frame;
		internal static string pendingLevel;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void Reset()
		{
			foreach (GameObject g in objs.ToArray()) g.Kill(true);
			foreach (GameObject g in prefabs) g.Walk(k => k.dead = true);
			objs.Clear(); prefabs.Clear(); mbs.Clear(); cors.Clear(); timers.Clear();
			Resources.loaded.Clear();
			PlayerPrefs.store = null;
			Input.nextKeys.Clear(); Input.keysUp.Clear();
			Input.down = Input.wasDown = Input.nextDown = false;
			Input.pos = Input.nextPos = Vector3.zero;
			Time.time = Time.levelStart = 0;
			frame = 0;
			loading = inFrame = QuitRequested = false;
			pendingLevel = CurrentScene = null;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) { Report?.Invoke("Scene " + name + " is not available"); return; }
			foreach (GameObject g in objs.ToArray()) if (g.transform.parent == null && !g.keep) g.Kill(true);
			CurrentScene = name;
			Time.levelStart = Time.time;
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (MonoBehaviour b in mbs.ToArray()) b.Refresh();
		}

		public static void Step()
		{
			frame++;
			inFrame = true;
			Input.Advance();
			foreach (MonoBehaviour b in mbs.ToArray()) if (Live(b) && !b.started) { b.started = true; b.Call("Start", false, null); }
			foreach (MonoBehaviour b in mbs.ToArray()) if (Live(b) && b.started) b.Call("Update", false, null);
			foreach (Coroutine c in cors.ToArray()) if (!c.done && c.Ready) c.Run();
			cors.RemoveAll(c => c.done);
			foreach (Timer t in timers.ToArray())
				if (timers.Contains(t) && Time.time >= t.due - 1e-4f)
				{
					if (t.rep > 0) t.due += t.rep; else timers.Remove(t);
					t.b.Call(t.m, false, null);
				}
			foreach (MonoBehaviour b in mbs.ToArray()) if (Live(b) && b.started) b.Call("LateUpdate", false, null);
			foreach (GameObject g in objs.ToArray())
				foreach (Component c in g.comps.ToArray()) if (c is Animation a) a.Tick(Time.deltaTime);
			inFrame = false;
			if (pendingLevel != null) { string n = pendingLevel; pendingLevel = null; LoadScene(n); }
			Time.time = (float)(frame / 30.0);
		}

		static bool Live(MonoBehaviour b) { return !b.dead && b.on; }

		public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }
		public static void SetMouse(float x, float y, bool down) { Input.nextPos = new Vector3(x, y, 0); Input.nextDown = down; }
		public static void PressKey(KeyCode key) { Input.nextKeys.Add(key); }

		public static GameObject MakePrefab(GameObject go)
		{
			if (go.transform.p != null) { go.transform.p.kids.Remove(go.transform); go.transform.p = null; }
			go.Walk(g =>
			{
				g.prefab = true;
				objs.Remove(g);
				foreach (Component c in g.comps) if (c is MonoBehaviour b) { mbs.Remove(b); b.Stop(null); timers.RemoveAll(k => k.b == b); }
			});
			prefabs.Add(go);
			return go;
		}

		public static void RegisterResource(string path, Object asset) { Resources.loaded[path] = asset; }
		public static List<GameObject> SceneObjects() { return objs.FindAll(g => !g.dead); }
	}
}
