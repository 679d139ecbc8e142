using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Daily quests, sharing a pot with the community, and Game Center, through the web-service stand-in.
[Collection("Game")]
public class QuestTests
{
	// A save past the tutorial at the last mail; with `quests` all but the last mail are read (quests active).
	static void ProgressedSave(bool quests)
	{
		Game.FreshData();
		Game.StartToMainMenu();
		// This is the index of the final mail; with five mails it would be 4.
		int last = Inventory.instance.mailbox.getMailsNo() - 1;
		SaveGame.TutorialState = 3;
		SaveGame.FirstEmail = 1;
		SaveGame.MaxMail = last;
		SaveGame.ReadedMail = quests ? last : 0;
	}

	// Shapes nothing, fires and finishes a pot (it is saved, the gallery opens), then starts the game again.
	static void MakePot()
	{
		Game.Press("Create");
		Game.Press("Burn");
		// BurnDone is not offered right after Burn, so firing needs 3.5 s of frames before it can
		// be pressed.
		Game.Run(3.5f);
		Game.Press("BurnDone");
		// RunUntil steps frames in real time until the gallery scene has loaded, giving up after
		// 10 s.
		Assert.True(Web.RunUntil(() => EngineHost.CurrentScene == "Galeria", 10));
		Game.StartToMainMenu();
	}

	[Fact]
	public void DailyQuestIsAcceptedAnsweredWithAPotAndRewarded()
	{
		ProgressedSave(true);
		using (Web web = new Web())
		{
			Game.StartToMainMenu();
			// The cached quest keeps a pot as XML and a picture file beside the save's master
			// path.
			Assert.True(Web.RunUntil(() => QuestsClient.singleton.isQuestCached(), 15));
			Assert.Contains("<DzbanekSave", SaveGame.QuestCachedPot);
			Assert.True(File.Exists(SaveGame.GetMasterPath() + "QuestCache.jpg"));
			Game.Press("About");
			Game.Press("MainMenu");
			// Going to About and back refreshes the main menu page, which must now show the
			// new-mail badge.
			Assert.True(GameMenu.instance.MainMenuPage.GetComponent<MainmenuPage>().NewMail.activeSelf);

			Game.Press("EmailBox");
			QuestsPage page = GameMenu.instance.QuestsPage.GetComponent<QuestsPage>();
			Assert.True(Web.RunUntil(() => page.AcceptedText.text.Contains(">0<"), 10));
			Assert.Equal(256, page.QuestPicture.renderer.sharedMaterial.GetTexture("_MainTex").width);
			Assert.Equal(SaveGame.QuestReward.ToString(), page.RewardValue.text);
			string day = "quest:" + QuestsClient.singleton.getQuestDay();
			Game.Press("AcceptQuest");
			Assert.True(QuestsClient.singleton.isQuestAccepted());
			// Accepting posts one message; answering with a pot posts a second one, so the log
			// count goes from 1 to 2.
			Assert.True(Web.RunUntil(() => web.Count("POST quests.example/messagereceiver/") == 1, 10));

			MakePot();
			// Coins are read after the pot is made, so the only rise that follows is the reward.
			int coins = SaveGame.getKapucha();
			Game.Press("YourCollection");
			Game.Press("SellOrdered");
			// After selling, QuestActiveCompleted must be 2 and the coins must rise by exactly
			// QuestReward.
			Game.Run(3);
			Assert.Equal(2, SaveGame.QuestActiveCompleted);
			Assert.Equal(coins + SaveGame.QuestReward, SaveGame.getKapucha());
			Assert.True(Web.RunUntil(() => web.Count("POST quests.example/messagereceiver/") == 2, 10));
			// Each counter line is the key, a tab, then the value.
			string counters = File.ReadAllText(Path.Combine(web.DataDir, "counters.txt"));
			Assert.Contains(day + ":accepted_counter\t1", counters);
			Assert.Contains(day + ":successful_counter\t1", counters);

			Game.Press("EmailBox");
			page = GameMenu.instance.QuestsPage.GetComponent<QuestsPage>();
			Assert.True(page.ReplyRamka.activeSelf);
			Assert.True(Web.RunUntil(() => page.AcceptedText.text.Contains(">1<"), 10));
		}
	}

	[Fact]
	public void SharedPotIsStoredAndServedAsAPot()
	{
		ProgressedSave(false);
		using (Web web = new Web())
		{
			Game.StartToMainMenu();
			MakePot();
			Game.Press("YourCollection");
			Game.Press("Comunity");
			Assert.Equal(MenuState.ShareWelcome, GameMenu.instance.menu_state);
			Game.Press("Facebook");
			Assert.Equal(MenuState.PotteryPageSend, GameMenu.instance.menu_state);
			Assert.Equal("Player", PlayerPrefs.GetString("FBNAME"));
			string uid = PlayerPrefs.GetString("FBUID");
			Game.Press("Yes");
			Assert.True(Web.RunUntil(() => GameMenu.instance.menu_state == MenuState.PotteryPageSendSuccess, 10));
			Assert.Equal(1, web.Count("POST www.community.example/user/add-pot -> 200"));

			WWW pot = new WWW("http://pots.example/public/pots/" + uid + "/1.xml");
			Assert.True(Web.RunUntil(() => pot.isDone, 10));
			// The served text must be byte-for-byte the XML the game saved for the pot the Picker
			// holds.
			Assert.Equal(PlayerPrefs.GetString("Dzban" + Picker.instance.getSave().save_id), pot.text);
			Game.Press("PotteryPageHotPot");
			Assert.Equal(MenuState.Collection, GameMenu.instance.menu_state);
		}
	}

	[Fact]
	public void AchievementsAreReportedOnceGameCenterLogsIn()
	{
		ProgressedSave(false);
		SaveGame.TotalDzbaneksNo = 3;   // three pots made: LCP_E01
		List<string> said = new List<string>();
		// Engine reports go into `said` only for this test; the finally block puts console
		// printing back for later tests.
		EngineHost.Report = said.Add;
		try
		{
			Game.StartToMainMenu();
			Assert.False(PlayerPrefs.HasKey("LCP_E01"));
			// The three-pots achievement is only recorded after several seconds of game time, once
			// sign-in has happened.
			Game.Run(8);
			Assert.Equal(1, PlayerPrefs.GetInt("LCP_E01"));
			Game.Press("About");
			Game.Press("MainMenu");   // at the last mail: LCP_H05
			Game.Run(0.5f);
			Assert.Equal(1, PlayerPrefs.GetInt("LCP_H05"));
			Game.Press("GameCenter_Achievements");
			Game.Run(1);
			// With sign-in done, the achievements button reports this line instead of doing
			// nothing.
			Assert.Contains("Game Center: achievements", said);
		}
		finally
		{
			EngineHost.Report = System.Console.WriteLine;
		}
	}
}
