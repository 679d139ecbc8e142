/*
 * Covers the collection page: browsing and tapping pots, destroying, auctioning, sending pots for
 * mail orders, unlocking mail, and the mailbox in Polish. Pots and Mail write a save directly
 * (PlayerPrefs keys, thumbnail files and SaveGame counters) before the game starts. Game.Press and
 * Game.Run drive the game, and Tap clicks a pot by projecting its world position through the GUI
 * camera. Assertions read SaveGame statics, PlayerPrefs keys, the picker's height of the loaded
 * pot and HostInput's visible buttons.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CollectionTests
{
	// Saved pots as SaveGame.SaveDzbanek leaves them: "Dzban<id>" XML, the next "SaveID", the thumbnail.
	static void Pots(params float[] heights)
	{
		Directory.CreateDirectory(SaveGame.GetMasterPath());
		for (int i = 0; i < heights.Length; i++)
		{
			// Pots are stored as Dzban0, Dzban1 and so on, each from PotXml with the given height
			// and the same white defaults otherwise.
			PlayerPrefs.SetString("Dzban" + i, PotteryScene.PotXml(heights[i], 1, Color.white, -1));
			// The thumbnail is empty because only its existence matters; the destroy test checks
			// that it is removed.
			File.WriteAllBytes(Png(i), new byte[0]);
		}
		// SaveID is the next free id, so three heights give ids 0 to 2 and SaveID 3.
		PlayerPrefs.SetInt("SaveID", heights.Length);
	}

	// Mail progress: the current mail (SaveGame.MaxMail), the last one read, and its reply state.
	static void Mail(int max, int read, int replied = 0)
	{
		// FirstEmail is set to 1 together with the mail progress.
		SaveGame.MaxMail = max; SaveGame.ReadedMail = read; SaveGame.isMailReplied = replied; SaveGame.FirstEmail = 1;
	}

	static string Png(int id) { return SaveGame.GetMasterPath() + "Dzban" + id + ".png"; }

	/// <summary>
	/// The picker's height shows which saved pot is currently loaded.
	/// </summary>
	static float Height { get { return Picker.instance.height_control; } }

	static bool Visible(string button) { return HostInput.Buttons().Exists(b => b.Id == button); }

	static void ToCollection() { Game.Press("YourCollection"); Game.Run(2); }

	static void Tap(int saveID)
	{
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			MenuSelectorItem it = go.GetComponent<MenuSelectorItem>();
			// Only an active item in collection mode with this save id is clicked, and the first
			// such item wins.
			if (it == null || !go.active || it.saveID != saveID || it.ButtonMode != SelectorButtonMode.CollectionItem) continue;
			// HostInput.Click takes screen coordinates, so the item's world position goes through
			// the GUI camera first.
			Vector3 p = GameMenu.instance.GUICamera.WorldToScreenPoint(go.transform.position);
			HostInput.Click(p.x, p.y);
			Game.Run(1);
			return;
		}
		// Reached only when no item matched; the message lists the visible buttons.
		Assert.Fail("no pot " + saveID + " in the collection\n" + HostInput.Show());
	}

	[Fact]
	public void BrowseLoadsTheLastEditedPotThenTheTappedOne()
	{
		Game.FreshData();
		Pots(0.3f, 0.9f);
		// With LastSaveID 1, pot 1 (height 0.9) is loaded when the collection opens.
		PlayerPrefs.SetInt("LastSaveID", 1);
		Game.StartToMainMenu();
		ToCollection();
		Assert.Equal(MenuState.Collection, GameMenu.instance.menu_state);
		Assert.Equal(0.9f, Height, 2);
		Tap(0);
		Assert.Equal(0.3f, Height, 2);
		// Tapping pot 0 also makes it the last edited pot.
		Assert.Equal(0, SaveGame.getLastEditedSaveID());
		Game.Press("MainMenu");
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
	}

	[Fact]
	public void DestroyOnAFullCollectionDeletesThePotAndLoadsTheLastOne()
	{
		Game.FreshData();
		Pots(0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.9f);   // MaxDzbaneksNo 12
		Game.StartToMainMenu();
		ToCollection();
		// Twelve pots fill the collection, so destroy is offered, and it deletes pot 0's key and
		// thumbnail.
		Game.Press("DestroyPot");
		Assert.Equal(11, SaveGame.instance.getSavedDzbaneksNo());
		Assert.False(PlayerPrefs.HasKey("Dzban0"));
		Assert.False(File.Exists(Png(0)));
		// After a second the last pot, id 11 with height 0.9, is loaded.
		Game.Run(1);
		Assert.Equal(0.9f, Height, 2);
		Assert.Equal(MenuState.Collection, GameMenu.instance.menu_state);
	}

	[Fact]
	public void DestroyShowsOnceTheCollectionWasFullAndTheLastPotLeadsToTheMainMenu()
	{
		Game.FreshData();
		Pots(0.5f);
		Game.StartToMainMenu();
		ToCollection();
		// One pot and no earlier full collection mean no destroy button.
		Assert.False(Visible("DestroyPot"));
		Game.Press("MainMenu");
		SaveGame.DeleteEnabled = 1;                     // what a full collection left behind
		ToCollection();
		Game.Press("DestroyPot");
		Assert.Equal(0, SaveGame.instance.getSavedDzbaneksNo());
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
	}

	[Fact]
	public void SellPricesThePotFromItsContentAndCountsTheSale()
	{
		Game.FreshData();
		Pots(0.9f, 0.5f);
		PlayerPrefs.SetInt("LastSaveID", 1);
		Game.StartToMainMenu();
		ToCollection();
		Game.Press("Auction");
		Assert.Equal(45, SaveGame.getKapucha());         // 20 + height 0.5 * 50
		Assert.Contains("45", GameMenu.instance.SellPage.GetComponent<Sell>().SoldText.GetComponent<TextMesh>().text);
		// The selected pot 1 is the one sold, so its key is gone.
		Assert.False(PlayerPrefs.HasKey("Dzban1"));
		Game.Press("SellDone");
		Assert.Equal(MenuState.Collection, GameMenu.instance.menu_state);
		// Pot 0 sells next for 20 + 0.9 * 50 = 65, so the balance reaches 110.
		Game.Press("Auction");
		Assert.Equal(45 + 65, SaveGame.getKapucha());    // the taller pot is worth more
		Assert.Equal(2, SaveGame.SoldDzbaneksNo);
		Game.Press("SellDone");
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
	}

	[Fact]
	public void AnOrderMadeForTheMailIsSentPaidAndUnlocksTheNextMail()
	{
		Game.FreshData();
		Pots(0.5f);                                     // stays in the collection after the send
		Game.StartToMainMenu();                         // the first visit unlocks mail 2, an order
		Game.Press("EmailBox"); Game.Press("MainMenu");
		// Index 1 is the second mail, the order mentioned above.
		Email order = Inventory.instance.mailbox.getMail(1);
		Game.Press("Create");
		// Starting a pot while an order is open copies the order's pot XML to mail_save.
		Assert.Equal(order.Dzbanek, PlayerPrefs.GetString("mail_save"));
		Assert.True(OrderPreview.instance.getStartsNo() > 0);
		Assert.Contains("order stars: shape 5, patterns ", HostInput.Show());   // an unshaped pot is close to this order
		Game.Press("Burn"); Game.Run(3.5f); Game.Press("BurnDone");
		// Finishing the burn moves to the gallery scene, so the game is started again to reach the
		// collection.
		Assert.Equal("Galeria", EngineHost.CurrentScene);
		Game.StartToMainMenu();
		ToCollection();                                 // the new pot, edited last, is selected
		Game.Press("SellOrdered");
		Assert.Equal(order.KasaZaZamowienie, SaveGame.getKapucha());
		Assert.Equal(1, SaveGame.SentDzbaneksNo);
		// The sent pot was saved as Dzban1 after pot 0 and is removed.
		Assert.False(PlayerPrefs.HasKey("Dzban1"));
		// Auction stays hidden until the mail progress bar finishes.
		Assert.False(Visible("Auction"));
		Game.Run(2.5f);                                 // ProgressbarMail ends in OrderSent
		Assert.True(Visible("Auction"));
		Assert.False(Visible("SellOrdered"));
		Game.Press("MainMenu");
		Assert.Equal(2, SaveGame.MaxMail);
	}

	[Fact]
	public void APoorPotEarnsNothingGetsTheNegativeReplyAndKeepsTheMail()
	{
		Game.FreshData();
		// A low black pot that the current order values at nothing.
		PlayerPrefs.SetString("Dzban0", PotteryScene.PotXml(0.1f, 3f, Color.black, -1));
		PlayerPrefs.SetInt("SaveID", 1);
		Mail(1, 1);
		Game.StartToMainMenu();
		ToCollection();
		Game.Press("SellOrdered");
		Assert.Equal(0, SaveGame.getKapucha());
		Game.Run(2.5f);
		HostInput.Settle();                             // the last pot went: back to the main menu
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
		// -1 marks the negative reply, and the mail count stays at 1.
		Assert.Equal(-1, SaveGame.isMailReplied);
		Assert.Equal(1, SaveGame.MaxMail);
		Game.Press("EmailBox");
		EmailPage page = GameMenu.instance.EmailBox.GetComponent<EmailPage>();
		Assert.StartsWith(Inventory.instance.mailbox.getMail(1).getOdpowiedzNegatywna(), page.Reply.text);
	}

	[Fact]
	public void TheNextMailWaitsForTheReadMailAndItsSoldCondition()
	{
		Game.FreshData();
		Pots(0.5f);
		Mail(3, 2, 1);                                  // mail 4 (one sale needed), replied, not yet read
		Game.StartToMainMenu();
		Assert.Equal(3, SaveGame.MaxMail);
		Game.Press("EmailBox"); Game.Press("MainMenu");
		Assert.Equal(3, SaveGame.MaxMail);              // read, but nothing sold
		ToCollection();
		Game.Press("Auction"); Game.Press("SellDone");
		Assert.Equal(MenuState.MainMenu, GameMenu.instance.menu_state);
		Assert.Equal(4, SaveGame.MaxMail);
		// The sold counter reads 0 once mail 4 is unlocked.
		Assert.Equal(0, SaveGame.SoldDzbaneksNo);
	}

	[Fact]
	public void TheMailboxShowsTheMailsInTheChosenLanguage()
	{
		Game.FreshData();
		// Mail index 2 is the third of three, shown as 3/3 below.
		Mail(2, 2);
		Game.StartToMainMenu();
		try
		{
			Game.Press("About"); Game.Press("LanguageMenuButton"); Game.Press("LanguageButtonPL"); Game.Press("MainMenu");
			Game.Press("EmailBox");
			EmailPage page = GameMenu.instance.EmailBox.GetComponent<EmailPage>();
			Assert.Equal("Pani Zielińska", page.From.text);
			Assert.Equal("Wiadomość 3/3", page.MessageNumber.text);
			// The newest mail has no next button, and the first has no previous one.
			Assert.False(Visible("NextMail"));
			Game.Press("PrevMail");
			Assert.Equal("Dzbanek do kawiarni", page.Topic.text);
			Assert.StartsWith("Jest idealny!", page.Reply.text);   // an answered order shows its reply
			Game.Press("PrevMail");
			Assert.Equal("Wiadomość 1/3", page.MessageNumber.text);
			Assert.False(Visible("PrevMail"));
			Game.Press("NextMail");
			Assert.Equal("Wiadomość 2/3", page.MessageNumber.text);
		}
		finally { TextManager.SelectLanguage(SystemLanguage.English); }   // the choice is static
	}
}
