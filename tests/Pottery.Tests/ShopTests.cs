/*
 * Plays the shop and premium-content pages from a main menu that is reached with coins and mail
 * progress seeded in PlayerPrefs. Selector items are found among the scene objects, and Tap clicks
 * their screen points. The tests that watch purchase alerts wrap the engine's Report and put it
 * back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ShopTests
{
	static void Start(int coins, int maxMail = 1)
	{
		Game.FreshData();
		PlayerPrefs.SetInt("Kapucha", coins);
		PlayerPrefs.SetInt("first_time_email", 1);
		PlayerPrefs.SetInt("max_mail", maxMail);
		// Seeding these keys before the start makes the game read them as existing progress.
		PlayerPrefs.SetInt("CreateState", 2);   // Create resumes painting
		Game.StartToMainMenu();
	}

	static List<MenuSelectorItem> Items(Func<MenuSelectorItem, bool> f)
	{
		// Only active, unsold items are returned, so bought paints and a category that has been
		// bought out drop from the lists.
		return EngineHost.SceneObjects().Select(g => g.GetComponent<MenuSelectorItem>())
			.Where(i => i != null && i.gameObject.active && !i.isSold() && f(i)).ToList();
	}

	static void Tap(MenuSelectorItem it)
	{
		// Seer picks the camera that renders the item, so the click lands on it whichever camera
		// shows it.
		Vector3 p = HostInput.Seer(it.transform.position).WorldToScreenPoint(it.transform.position);
		HostInput.Click(p.x, p.y);
		Game.Run(1f);   // the strips slide into place
	}

	/// <summary>
	/// Single fails the test if there is no match or more than one.
	/// </summary>
	static MenuSelectorItem Category(ShopCategory c) { return Items(i => i.ButtonMode == SelectorButtonMode.SelectShopCategory && i.Category == c).Single(); }
	static MenuSelectorItem Paint(int id) { return Items(i => i.material != null && i.material.id == id).Single(); }
	static bool Visible(string button) { return HostInput.Buttons().Any(b => b.Id == button); }

	[Fact]
	public void BoughtPaintCostsCoinsAndAppearsInTheColoursSelector()
	{
		Start(100);
		Game.Press("Shop");
		Game.Run(1.5f);
		Tap(Category(ShopCategory.Farby));
		Tap(Paint(102));
		Game.Press("Buy");
		// 100 − 70 shows that paint 102 costs 30 coins.
		Assert.Equal(70, SaveGame.getKapucha());
		Assert.Equal(1, PlayerPrefs.GetInt("ItemKupiony102"));
		Assert.Equal(1, SaveGame.FarbyNo);

		Game.Run(1f);
		Game.Press("MainMenu");
		Game.Press("Create");
		Game.Press("ColorsSelector");
		Game.Run(1.5f);
		// Only the one bought paint is listed in the colours selector.
		Assert.Equal(new[] { 102 }, Items(i => i.ButtonMode == SelectorButtonMode.SelectMaterial).Select(i => i.material.id));
	}

	[Fact]
	public void UnaffordableItemHasNoBuyButtonAndABoughtOutCategoryLeaves()
	{
		Start(100);
		Game.Press("Shop");
		Game.Run(1.5f);
		Tap(Category(ShopCategory.Ornaments));
		Tap(Paint(1001));   // 150 coins
		// Item 1001 costs 150, more than the 100 held, so nothing is offered for purchase.
		Assert.Null(Inventory.instance.getItemToBuy());
		Assert.False(Visible("Buy"));

		Tap(Category(ShopCategory.Farby));
		foreach (int id in new[] { 101, 102, 103 })
		{
			Tap(Paint(id));
			Game.Press("Buy");
			Game.Run(1f);
		}
		// The three paints together take 90 of the 100 coins.
		Assert.Equal(10, SaveGame.getKapucha());
		// Once every paint is sold, no active, unsold Farby category item is left to tap.
		Assert.Empty(Items(i => i.ButtonMode == SelectorButtonMode.SelectShopCategory && i.Category == ShopCategory.Farby));
		Assert.False(Visible("Buy"));
	}

	[Fact]
	public void PaidProductIsRefusedAndTheSocialProductPays1000Coins()
	{
		Start(0, 2);
		List<string> said = new List<string>();
		Action<string> report = EngineHost.Report;
		// The previous Report is kept in the chain, so lines still print while they are captured.
		EngineHost.Report = s => { said.Add(s); report?.Invoke(s); };
		try
		{
			Game.Press("PremiumContent");
			Game.Run(1f);
			PremiumContentPage page = GameMenu.instance.PremiumContentPage.GetComponent<PremiumContentPage>();
			Assert.Equal(new[] { "pl.lorlarix.pottery.polish", "pl.lorlarix.pottery.facebook" }, page.items_names);
			Game.Press("Buy");
			Game.Run(0.5f);
			// The first product is refused with an alert, and none of its pattern items unlock.
			Assert.Contains(said, s => s.StartsWith("alert: Purchase"));
			Assert.False(PlayerPrefs.HasKey("premium_wzorek_311"));
			Assert.False(Inventory.instance.Kategorie[14].Lista[0].isUnlocked());

			// Dragging 67 px up the banner strip brings the second banner under Buy.
			HostInput.Drag(240, 227, 240, 160);   // slide to the second banner
			Game.Run(1f);
			Game.Press("Buy");
			Game.Run(0.5f);
			// Starting from 0 coins, the social product grants exactly 1000.
			Assert.Equal(1000, SaveGame.getKapucha());
			Assert.True(IAPStore.singleton.isProductBought("pl.lorlarix.pottery.facebook"));
			Assert.Contains(said, s => s.Contains("facebook.com"));
			// A bought product is removed from the page's list.
			Assert.Equal(new[] { "pl.lorlarix.pottery.polish" }, page.items_names);

			Game.Press("MainMenu");
			Game.Press("About");
			Game.Press("RestoreTransactions");
			Game.Run(0.5f);
			// Restoring does not mark the refused product as bought.
			Assert.False(IAPStore.singleton.isProductBought("pl.lorlarix.pottery.polish"));
		}
		finally { EngineHost.Report = report; }
	}

	[Fact]
	public void GrantedProductUnlocksItsItemsAndMail()
	{
		Start(100, 2);
		Game.Press("PremiumContent");
		Game.Run(1f);
		// The purchase is reported straight to the store manager, with a quantity of 1.
		StoreKitManager.ReportPurchaseForTest("pl.lorlarix.pottery.polish", 1);
		Game.Run(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("premium_wzorek_311"));
		Assert.True(Inventory.instance.Kategorie[14].Lista[1].isUnlocked());
		// The grant also adds mail_6 at index 3 of the mailbox.
		Assert.Equal("mail_6", Inventory.instance.mailbox.Mails[3].name);
		Assert.Equal(new[] { "pl.lorlarix.pottery.facebook" }, GameMenu.instance.PremiumContentPage.GetComponent<PremiumContentPage>().items_names);

		Game.Press("MainMenu");   // the new patterns are for sale
		Game.Press("Shop");
		Game.Run(1.5f);
		Assert.Single(Items(i => i.ButtonMode == SelectorButtonMode.SelectShopCategory && i.Category == ShopCategory.WzorkiPolish));
	}
}
