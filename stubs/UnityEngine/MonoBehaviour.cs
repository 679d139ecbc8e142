// Stand-in for the Unity engine API: MonoBehaviour, messages by name, coroutines, Invoke timers, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, on, started;
		static Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		static HashSet<string> reported = new HashSet<string>();

		internal void Reset() { awoken = on = started = false; }

		// Awake when the object is first active; OnEnable/OnDisable when active&&enabled changes.
		internal void Refresh()
		{
			if (dead || go.prefab || EngineHost.loading) return;
			bool act = go.activeInHierarchy;
			if (act && !awoken) { awoken = true; Call("Awake", false, null); }
			bool want = act && enabled && awoken && !dead;
			if (want != on) { on = want; Call(want ? "OnEnable" : "OnDisable", false, null); }
			if (!act) Stop(null);
		}

		internal void Gone()
		{
			if (on) { on = false; Call("OnDisable", false, null); }
			if (awoken) Call("OnDestroy", false, null);
			EngineHost.mbs.Remove(this);
			Stop(null);
			EngineHost.timers.RemoveAll(t => t.b == this);
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length < 2 && !m.ContainsGenericParameters) l.Add(m);
			return cache[(type, name)] = l.ToArray();
		}

		static MethodInfo Pick(Type type, string name, bool hasArg, object arg)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		// Calls a method by name (any access); a returned IEnumerator runs as a coroutine, exceptions are logged.
		internal void Call(string name, bool hasArg, object arg)
		{
			MethodInfo m = Pick(GetType(), name, hasArg, arg);
			if (m != null && Exec(m, arg) is IEnumerator e) StartCoroutine(e, name);
		}

		object Exec(MethodInfo m, object arg) { return Guard(() => m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null)); }

		internal static object Guard(Func<object> f)
		{
			try { return f(); }
			catch (Exception x)
			{
				while (x is TargetInvocationException && x.InnerException != null) x = x.InnerException;
				string s = x.GetType().Name + ": " + x.Message + "\n" + x.StackTrace;
				// Each distinct exception text is printed only once unless POTTERY_DEBUG is set;
				// Unity logs every occurrence.
				if (Environment.GetEnvironmentVariable("POTTERY_DEBUG") != null || reported.Add(s)) Console.Error.WriteLine(s);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Pick(GetType(), methodName, value != null, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)Exec(m, value);
			return e == null ? null : StartCoroutine(e, methodName);
		}

		internal Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			// Logged through Debug.Log here, so nothing shows unless POTTERY_DEBUG is set; Unity
			// reports this as an error.
			if (!go.activeInHierarchy || dead) { Debug.Log("Coroutine couldn't be started because the game object is inactive!"); return null; }
			Coroutine c = new Coroutine { e = routine, b = this, name = name };
			EngineHost.cors.Add(c);
			c.Run();
			return c;
		}

		public void StopCoroutine(string methodName) { Stop(methodName); }
		internal void Stop(string name) { foreach (Coroutine c in EngineHost.cors) if (c.b == this && (name == null || c.name == name)) c.done = true; }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.timers.Add(new Timer { b = this, m = methodName, due = Time.time + time, rep = repeatRate });
		}
		public void CancelInvoke(string methodName) { EngineHost.timers.RemoveAll(t => t.b == this && t.m == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	class Timer { internal MonoBehaviour b; internal string m; internal float due, rep; }

	public sealed class Coroutine
	{
		internal IEnumerator e;
		internal MonoBehaviour b;
		internal string name;
		internal object wait;
		internal bool done;
		internal float until;
		internal long frame = -1;

		internal bool Ready
		{
			get
			{
				if (frame >= EngineHost.frame) return false;
				if (wait is WaitForSeconds) return Time.time >= until - 1e-4f;
				// Any other yielded value, including WaitForEndOfFrame and a nested Coroutine,
				// resumes on the next Step; Unity resumes WaitForEndOfFrame late in the same frame
				// and waits for a nested Coroutine to finish.
				return !(wait is WWW w) || w.isDone;
			}
		}

		internal void Run()
		{
			frame = EngineHost.frame;
			object more = MonoBehaviour.Guard(() => e.MoveNext());
			if (!(more is bool m && m)) { done = true; return; }
			wait = e.Current;
			if (wait is WaitForSeconds s) until = Time.time + s.seconds;
		}
	}

	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame { }
	public class AsyncOperation { }

	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
