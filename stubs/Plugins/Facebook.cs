// Stand-in for the Prime31 Facebook plugin: signs in a local user named by POTTERY_FB_USER (default "Player").
using System;
using System.Collections;
#pragma warning disable 67

namespace Prime31
{
	public class P31Error
	{
		public override string ToString() { return "Facebook login failed"; }
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;

	internal static void Opened() { sessionOpenedEvent?.Invoke(); }
}

public static class FacebookBinding
{
	public static void init() { }
	/// <summary>
	/// Unlike the plugin, no Facebook dialog opens. The session opens a little later without fail,
	/// and loginFailedEvent is never raised.
	/// </summary>
	public static void login() { PluginLoop.Get().fbSession = true; PluginLoop.Later(FacebookManager.Opened); }
	public static void logout() { if (PluginLoop.Alive != null) PluginLoop.Alive.fbSession = false; }
	public static bool isSessionValid() { return PluginLoop.Alive?.fbSession == true; }

	public static void graphRequest(string path, Action<string, object> completionHandler)
	{
		string name = Environment.GetEnvironmentVariable("POTTERY_FB_USER");
		if (string.IsNullOrEmpty(name)) name = "Player";
		uint h = 2166136261;
		foreach (char c in name) h = (h ^ c) * 16777619;
		// Only paths starting with "me" get an answer: a local name and an id hashed from that
		// name, so the same name always gives the same id.
		string error = !isSessionValid() ? "no Facebook session" : path.StartsWith("me") ? null : "graph path not available: " + path;
		Hashtable me = error != null ? null : new Hashtable { { "name", name }, { "id", (100000000000L + h).ToString() } };
		PluginLoop.Later(() => completionHandler(error, me));
	}
}
