// Stand-in plumbing for the plugin stand-ins: one hidden object runs next-frame callbacks and tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

class PluginLoop : MonoBehaviour
{
	static PluginLoop loop;
	static List<Action> queue = new List<Action>();
	static List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	internal bool gcAuthenticated, fbSession;

	internal static PluginLoop Alive { get { return loop == null ? null : loop; } }

	internal static PluginLoop Get()
	{
		if (loop == null)
		{
			queue.Clear();
			tweens.Clear();
			GameObject go = new GameObject("Plugins");
			DontDestroyOnLoad(go);
			loop = go.AddComponent<PluginLoop>();
		}
		return loop;
	}

	internal static void Later(Action a) { Get(); queue.Add(a); }
	internal static void Play(AbstractGoTween t) { Get(); if (!tweens.Contains(t)) tweens.Add(t); }
	internal static void Say(string s) { EngineHost.Report?.Invoke(s); }

	void Update()
	{
		List<Action> now = queue;
		queue = new List<Action>();
		foreach (Action a in now) a();
		foreach (AbstractGoTween t in tweens.ToArray())
			if (t.Tick(Time.deltaTime)) tweens.Remove(t);
	}
}
