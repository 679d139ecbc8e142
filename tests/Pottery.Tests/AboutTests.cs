/*
 * Covers the About page: switching to Polish and keeping that choice across a relaunch, muting
 * that silences later sounds, the pottery portal button, and the demo's buy and quit buttons. Each
 * test starts from Game.FreshData and drives the menus with Game.Press. Tests that check reports
 * run inside Reporting, which collects EngineHost.Report output in the static said list and then
 * restores console printing. The language choice lives in static TextManager state, so the
 * language test switches back to English in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AboutTests
{
	/// <summary>
	/// Every test that uses Reporting shares this list; Reporting clears it first, so counts such
	/// as the two web pages belong to one test.
	/// </summary>
	static List<string> said = new List<string>();

	// Runs body with the plugin/engine reports (web pages, alerts, OpenURL) collected in `said`.
	static void Reporting(Action body)
	{
		said.Clear();
		// Reports are still printed as well, and the finally restores plain printing even when an
		// assertion inside body throws.
		EngineHost.Report = s => { said.Add(s); Console.WriteLine(s); };
		try { body(); }
		finally { EngineHost.Report = Console.WriteLine; }
	}

	static Dictionary<string, string> Table(string language)
	{
		// Only lines containing '=' count: the key is the text before the first '=', and the value
		// is the rest with a trailing \r removed and literal \n escapes made into newlines, so
		// "ID_A=x\\ny\r" gives ("ID_A", "x\ny"); a repeated key makes ToDictionary throw.
		return ((TextAsset)Resources.Load("lang/" + language)).text.Split('\n').Where(l => l.Contains('='))
			.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r').Replace("\\n", "\n"));
	}

	static void AssertPolish()
	{
		Dictionary<string, string> pl = Table("Polish");
		MenuPage[] pages = { GameMenu.instance.MainMenuPage, GameMenu.instance.AboutPage };
		// Passing true includes inactive children, so texts on hidden parts of both pages are
		// checked too.
		TextSettings[] texts = pages.SelectMany(p => p.gameObject.GetComponentsInChildren<TextSettings>(true)).ToArray();
		Assert.True(texts.Length > 10);
		foreach (TextSettings ts in texts.Where(t => pl.ContainsKey(t.textID) && t.GetComponent<TextMesh>().text != ""))   // "": never woken
			Assert.Equal(pl[ts.textID], ts.GetComponent<TextMesh>().text);
		Assert.False(GameMenu.instance.MainMenuPage.GetComponent<MainmenuPage>().ShopButton.active);   // hidden ones too
		Assert.Contains(texts, t => t.textID == "ID_GUI_SHOP");
		LanguageFlag flag = GameMenu.instance.SelectedLanguageIndicator;
		// The indicator must show the very same texture object as entry 3 of its Flags array.
		Assert.Same(flag.Flags[3].renderer.material.GetTexture("_MainTex"), flag.renderer.material.GetTexture("_MainTex"));
	}

	[Fact]
	public void PolishChangesEveryTextAndTheFlagAndStaysAfterARestart()
	{
		Game.FreshData();
		Game.StartToMainMenu();
		Game.Press("About");
		Game.Press("LanguageMenuButton");
		// The finally switches back to English because the choice is static and would otherwise
		// carry into later tests.
		try
		{
			Game.Press("LanguageButtonPL");
			Assert.Equal(MenuState.About, GameMenu.instance.menu_state);
			AssertPolish();

			// A new launch on the same data folder: the engine and the string tables start empty.
			EngineHost.Reset();
			// Both static fields are nulled by reflection, so the second start has to rebuild the
			// language and its table from the saved data.
			foreach (string f in new[] { "selected_language", "texts" })
				typeof(TextManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Game.StartToMainMenu();
			Game.Press("About");
			AssertPolish();
		}
		finally { TextManager.SelectLanguage(SystemLanguage.English); }
	}

	[Fact]
	public void MutedGamePlaysNoSound()
	{
		Game.FreshData();
		PlayerPrefs.SetInt("first_time_email", 1);
		// One saved pot with id 0, and 1 as the next id, gives the collection something to
		// auction.
		PlayerPrefs.SetString("Dzban0", PotteryScene.PotXml(0.5f, 1, Color.white, -1));
		PlayerPrefs.SetInt("SaveID", 1);
		Game.StartToMainMenu();
		Game.Press("About");
		Game.Press("MuteSound");
		Assert.Equal(0, SaveGame.SoundONOFF);
		Game.Press("MainMenu");
		Game.Press("YourCollection");
		Game.Press("Auction");
		Assert.False(GameMenu.instance.SellPage.GetComponent<Sell>().SoldText.GetComponent<AudioSource>().isPlaying);
		Game.Press("SellDone");   // the last pot: back to the main menu
		Game.Press("Create");
		Game.Press("Burn");   // its press starts the kiln sound
		Assert.False(Sounds.instance.FireingStart.isPlaying);
	}

	[Fact]
	public void PortalWelcomeComesFirstThenThePortalOpensDirectly() => Reporting(() =>
	{
		Game.FreshData();
		PlayerPrefs.SetInt("max_mail", 4);
		Game.StartToMainMenu();
		Game.Press("PottryPage");
		Assert.Equal(MenuState.PortalWelcome, GameMenu.instance.menu_state);
		Assert.DoesNotContain(said, s => s.StartsWith("web page"));
		// From the welcome, a second press returns to the main menu and reports exactly one web
		// page.
		Game.Press("PottryPage");
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
		Assert.Single(said, s => s.StartsWith("web page"));
		Game.Press("PottryPage");
		// Half a second of frames shows that the third press opens a second page at once and stays
		// on the main menu.
		Game.Run(0.5f);
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
		Assert.Equal(2, said.Count(s => s.StartsWith("web page")));
	});

	[Fact]
	public void DemoBuyFullOpensTheStoreAndQuitEnds() => Reporting(() =>
	{
		Game.FreshData();
		PlayerPrefs.SetInt("max_mail", 5);
		PlayerPrefs.SetInt("readed_mail", 5);
		// Demo is set only while the game starts and is restored in the finally, so other tests
		// see the full game.
		PotteryScene.Demo = true;
		try { Game.StartToMainMenu(); }
		finally { PotteryScene.Demo = false; }
		Game.Press("BuyFull");
		Assert.Contains(said, s => s.StartsWith("OpenURL: http://itunes.apple.com/"));
		Game.Press("QuitGame");
		Assert.True(EngineHost.QuitRequested);
	});
}
