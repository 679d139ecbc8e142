/*
 * Starts from fresh data, goes to About and back, then checks that Escape on the main menu asks
 * the engine to quit.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests
{
	[Fact]
	public void SplashLeadsToMainMenuAndAboutGoesBack()
	{
		Game.FreshData();
		Game.StartToMainMenu();
		Game.Press("About");
		Assert.Equal(MenuState.About, GameMenu.instance.menu_state);
		Game.Press("MainMenu");
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
		EngineHost.PressKey(KeyCode.Escape);
		Game.Run(0.2f);
		Assert.True(EngineHost.QuitRequested);
	}
}
