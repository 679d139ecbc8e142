// Test helper: a fresh data folder, the game started through the host's scene builders, and
// input through the host's own input path (HostInput), as the start command drives it.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection { }

public static class Game
{
	static bool registered;

	public static string FreshData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "pottery-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		EngineHost.Reset();
		EngineHost.QuitRequested = false;
		EngineHost.SetScreen(480, 320);
		if (!registered)
		{
			SplashScene.Register();
			PotteryScene.Register();
			GaleriaScene.Register();
			PrintShopScenes.Register();
			registered = true;
		}
		return dir;
	}

	// Loads the splash scene and runs frames until the main menu is up.
	public static void StartToMainMenu()
	{
		EngineHost.LoadScene("Loader");
		for (int i = 0; i < 300 && !(GameMenu.instance && GameMenu.instance.menu_state == MenuState.MainMenu && EngineHost.CurrentScene == "Pottery"); i++)
			EngineHost.Step();
		HostInput.Settle();
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
	}

	public static void Press(string button)
	{
		Assert.True(HostInput.Press(button), "no visible button " + button + "\n" + HostInput.Show());
	}

	public static void Run(float seconds) { HostInput.Frames(Mathf.RoundToInt(seconds * 30)); }
}
