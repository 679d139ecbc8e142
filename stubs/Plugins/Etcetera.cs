// Stand-in for the Etcetera native-UI plugin: alerts, web pages and the review prompt are reported to the host.
public static class EtceteraManager
{
	public static string deviceToken { get { return ""; } }
}

public static class EtceteraBinding
{
	public static void showAlertWithTitleMessageAndButton(string title, string message, string button) { showAlertWithTitleMessageAndButtons(title, message, new[] { button }); }
	public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons) { PluginLoop.Say("alert: " + title + " | " + message + " [" + string.Join("] [", buttons) + "]"); }
	public static void showWebPage(string url, bool showControls) { PluginLoop.Say("web page: " + url); }
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, string title, string message, string appId) { PluginLoop.Say("review prompt: " + title + " | " + message); }
	/// <summary>
	/// The three activity-view calls do nothing here, while the plugin shows a native activity
	/// indicator.
	/// </summary>
	public static void showActivityView() { }
	public static void showBezelActivityViewWithLabel(string label) { }
	public static void hideActivityView() { }
}
