// Stand-in for the Flurry analytics plugin: the session and events are reported to the host.
public static class FlurryAnalytics
{
	public static void startSession(string apiKey) { PluginLoop.Say("analytics: session started"); }
	public static void logEvent(string eventName, bool isTimed) { PluginLoop.Say("analytics: " + eventName); }
}
