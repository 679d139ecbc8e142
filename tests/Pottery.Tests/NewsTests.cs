using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The news banner job: News downloads picture, version and link from the web-service stand-in.
[Collection("Game")]
public class NewsTests
{
	static bool Exclamation { get { return News.instance.ExclamationSign.renderer.enabled; } }
	static Texture Banner { get { return News.instance.renderer.sharedMaterial.GetTexture("_MainTex"); } }

	// A save that has reached the fourth mail, where MainmenuPage shows the news button.
	static void FourthMailSave()
	{
		Game.FreshData();
		SaveGame.MaxMail = 4;
	}

	static List<string> TapBanner()
	{
		List<string> said = new List<string>();
		// Reports during the click are collected, then console printing is restored.
		EngineHost.Report = said.Add;
		Vector3 p = GameMenu.instance.GUICamera.WorldToScreenPoint(News.instance.transform.position);
		HostInput.Click(p.x, p.y);
		EngineHost.Report = System.Console.WriteLine;
		return said;
	}

	[Fact]
	public void NewVersionShowsExclamationUntilNewsIsOpened()
	{
		FourthMailSave();
		using (Web web = new Web())
		{
			// Version 7 is newer than the fresh save, which has none.
			File.WriteAllText(Path.Combine(web.DataDir, "news", "version.txt"), "7");
			File.WriteAllText(Path.Combine(web.DataDir, "news", "link.txt"), "http://itunes.apple.com/app/pottery/id123456?mt=8");
			Game.StartToMainMenu();
			Assert.True(Web.RunUntil(() => Exclamation, 15));
			Assert.Contains("\"!\"", HostInput.Show());
			Assert.Equal(256, Banner.width);
			foreach (string file in new[] { "news.png", "version.txt", "link.txt" })
				Assert.Equal(1, web.Count("GET news.example/pottery/" + file + " -> 200"));

			Game.Press("News");
			Game.Run(1);
			Assert.Equal(MenuState.News, GameMenu.instance.menu_state);
			Assert.False(Exclamation);
			// Opening News stores version 7 as seen, which clears the exclamation.
			Assert.Equal(7, PlayerPrefs.GetInt("NewsVersion"));
			Assert.Contains("store page 123456", TapBanner());
		}
	}

	[Fact]
	public void SeenVersionShowsNoExclamationAndOtherLinksDoNothing()
	{
		FourthMailSave();
		PlayerPrefs.SetInt("NewsVersion", 1);   // the stand-in's version
		using (Web web = new Web())
		{
			Game.StartToMainMenu();
			Assert.True(Web.RunUntil(() => Banner != News.instance.defaultTextureFull, 15));
			Game.Run(0.5f);
			Assert.False(Exclamation);
			Game.Press("News");
			Assert.Empty(TapBanner());
		}
	}

	[Fact]
	public void FailedDownloadChangesNothing()
	{
		FourthMailSave();
		using (Web web = new Web())
		{
			// The server stops before the game starts, so every download fails.
			web.Server.Stop();
			Game.StartToMainMenu();
			// Version -1 and a null link are what News keeps after the failure.
			Assert.True(Web.RunUntil(() => News.instance.version == -1 && News.instance.linkAddress == null, 15));
			Game.Run(2.5f);
			Assert.Same(News.instance.defaultTextureFull, Banner);
			Assert.False(Exclamation);
			Game.Press("News");
			Game.Run(1);
			Assert.False(PlayerPrefs.HasKey("NewsVersion"));
		}
	}
}
