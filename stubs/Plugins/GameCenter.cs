// Stand-in for the Game Center plugin: a local player signs in; scores and achievements are reported to the host.
using System;
#pragma warning disable 67

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable() { return true; }
	public static bool isPlayerAuthenticated() { return PluginLoop.Alive?.gcAuthenticated == true; }
	/// <summary>
	/// Unlike Game Center, sign-in always succeeds, with no system sheet. Every score and
	/// achievement report finishes, and none of the failure events is ever raised.
	/// </summary>
	public static void authenticateLocalPlayer() { PluginLoop.Later(GameCenterManager.Authenticated); }
	public static void reportAchievement(string identifier, float percentComplete)
	{
		PluginLoop.Say("Game Center: achievement " + identifier + " reported");
		PluginLoop.Later(() => GameCenterManager.AchievementDone(identifier));
	}
	public static void reportScore(long score, string leaderboardId)
	{
		PluginLoop.Say("Game Center: score " + score + " on " + leaderboardId);
		PluginLoop.Later(() => GameCenterManager.ScoreDone(leaderboardId));
	}
	public static void showAchievements() { PluginLoop.Say("Game Center: achievements"); }
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { PluginLoop.Say("Game Center: leaderboards"); }
	public static void showCompletionBannerForAchievements() { }
}

public static class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate, reportScoreFinished, reportScoreFailed, reportAchievementFinished, reportAchievementFailed;

	internal static void Authenticated() { PluginLoop.Get().gcAuthenticated = true; playerAuthenticated?.Invoke(); }
	internal static void AchievementDone(string id) { reportAchievementFinished?.Invoke(id); }
	internal static void ScoreDone(string board) { reportScoreFinished?.Invoke(board); }
}
