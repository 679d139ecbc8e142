// The two 3D-print shops through their scenes and the print-service stand-in (Web).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PrintShopTests
{
	readonly List<string> reports = new List<string>();

	static string Pot(float height) { return PotteryScene.PotXml(height, 1f, Color.white, -1); }

	// A pot whose last patterned band names a pattern the inventory lacks (999), after bands that load one.
	static string LostPatternPot(float height)
	{
		string x = PotteryScene.PotXml(height, 1f, Color.white, 201);
		int i = x.LastIndexOf(">201<");
		return x.Substring(0, i + 1) + "999" + x.Substring(i + 4);
	}

	static bool Unlocked() { return PrintShopMenu.instance && !PrintShopMenu.instance.ButtonsBlocked && !PrintShopMenu.instance.print_shop.price_loader; }

	// The mobile shop opened straight on a pot, up to its help page.
	static void OpenMobileShop(string pot)
	{
		PlayerPrefs.SetString("PrintShopPot", pot);
		EngineHost.LoadScene("PotteryShopMobile");
		Game.Run(0.1f);
		Assert.True(Web.RunUntil(Unlocked, 10));
	}

	// Presses a size (or nothing) and waits for its price on the price plate.
	static string Price(string size)
	{
		if (size != null) Game.Press(size);
		Assert.True(Web.RunUntil(() => Unlocked() && PrintShopMenu.instance.PriceText.text.Contains("EUR"), 20), HostInput.Show());
		return PrintShopMenu.instance.PriceText.text.Split(' ')[0];
	}

	// The upload named by the uuid ending the reported URL (before any "?"): its zip entry names.
	string[] Upload(Web web, string urlStart)
	{
		string url = reports.Single(r => r.StartsWith("OpenURL: " + urlStart)).Substring(9 + urlStart.Length).Split('?')[0];
		using (ZipArchive z = ZipFile.OpenRead(Path.Combine(web.DataDir, "uploads", url + ".zip")))
			return z.Entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
	}

	// Runs a test with the reports captured; the game's own errors (printed by the engine) fail it.
	void Run(Action<Web> body)
	{
		Game.FreshData();
		EngineHost.Report = reports.Add;
		TextWriter stderr = Console.Error;
		StringWriter err = new StringWriter();
		Console.SetError(err);
		try { using (Web web = new Web()) body(web); }
		finally { EngineHost.Report = Console.WriteLine; Console.SetError(stderr); }
		Assert.DoesNotContain("Exception", err.ToString());
	}

	[Fact]
	public void MobileShopPricesEachSizeAndChecksOutBackIntoCollection() => Run(web =>
	{
		PlayerPrefs.SetString("Dzban0", Pot(0.5f));
		PlayerPrefs.SetString("Dzban1", Pot(0.8f));
		PlayerPrefs.SetInt("SaveID", 2);
		Game.StartToMainMenu();
		Game.Press("YourCollection");
		Game.Run(1);                                                 // the collection items fly in
		MenuSelectorItem second = UnityEngine.Object.FindObjectsOfType(typeof(MenuSelectorItem)).Cast<MenuSelectorItem>().Single(i => i.saveID == 1);
		Vector3 at = HostInput.Seer(second.transform.position).WorldToScreenPoint(second.transform.position);
		HostInput.Click(at.x, at.y);
		Game.Press("PrintShop");
		Assert.Equal(PlayerPrefs.GetString("Dzban1"), PlayerPrefs.GetString("PrintShopPot"));
		Assert.True(Web.RunUntil(() => EngineHost.CurrentScene == "PotteryShopMobile" && Unlocked(), 10));
		Assert.Equal(0.8f, PrintShopMenu.instance.DzbanekHeight);    // the chosen pot, rebuilt

		Game.Press("ExitWelcomePRINT");
		string m = Price(null), s = Price("Size0PRINT"), l = Price("Size2PRINT");
		Func<string, float> f = p => float.Parse(p, CultureInfo.InvariantCulture);
		Assert.True(f(s) < f(m) && f(m) < f(l), s + " " + m + " " + l);
		Assert.Equal(m, Price("Size1PRINT"));                       // each size's price fetched once
		Dictionary<string, Vector3> pts = HostInput.Buttons().ToDictionary(b => b.Id, b => b.Point);
		HostInput.Tap(pts["Size0PRINT"].x, pts["Size0PRINT"].y, 1);   // S, then at once M again: M's glow is
		HostInput.Tap(pts["Size1PRINT"].x, pts["Size1PRINT"].y, 1);   // shown while its fade-out still runs,
		Game.Run(1);
		Game.Press("Size2PRINT");                                     // and still hides for L
		Game.Run(1);
		Assert.False(PrintShopMenu.instance.SizeGlowIcon2.active);
		Game.Press("Size1PRINT");
		Assert.Equal(1, web.Count("upload_design"));
		Assert.Equal(3, web.Count("price_by_uuid"));

		Game.Press("PrintPRINT");
		Assert.True(Web.RunUntil(() => EngineHost.CurrentScene == "Pottery" && GameMenu.instance && GameMenu.instance.menu_state == MenuState.Collection, 20));
		Assert.EndsWith("&scale=1.0", reports.Single(r => r.Contains("/en/embed/redirect/")));
		Assert.Equal(new[] { "design.jpg", "design.mtl", "design.obj", "design_logo.jpg" }, Upload(web, "http://www.sculpteo.com/en/embed/redirect/"));
	});

	[Fact]
	public void WebShopLoadsStoredPotByPathAndEndsAtGallery() => Run(web =>
	{
		PrintShopScenes.WebPotPath = "24862/331219";
		File.WriteAllText(Path.Combine(web.DataDir, "public", "pots", "24862", "331219.xml"), LostPatternPot(0.6f));
		EngineHost.LoadScene("PotteryShopWeb");
		Game.Run(0.1f);                                              // Start blocks the buttons
		Assert.True(Web.RunUntil(() => !PrintShopMenuWEB.instance.ButtonsBlocked, 10));
		Assert.Equal(1, web.Count("/public/pots/24862/331219.xml"));
		Assert.Equal(0.6f, PrintShopMenuWEB.instance.DzbanekHeight);  // the stand-in's stored pot
		Assert.Contains(HostInput.Buttons(), b => b.Id == "ExitWelcomePRINT");
		Game.Press("ExitWelcomePRINT");
		Game.Run(1);
		Assert.False(PrintShopMenuWEB.instance.Ramka.active);
		Assert.DoesNotContain(HostInput.Buttons(), b => b.Id == "ExitWelcomePRINT" || b.Id == "ShowHelpPRINT");

		Assert.True(Web.RunUntil(() => !PrintShopMenuWEB.instance.ButtonsBlocked, 10));
		Game.Press("Size2PRINT");
		Game.Press("PrintPRINT");
		const string gallery = "http://www.sculpteo.com/gallery/design/ext/";
		Assert.True(Web.RunUntil(() => reports.Any(r => r.StartsWith("OpenURL: " + gallery)), 10));
		Assert.Equal(new[] { "design.jpg", "design.mtl", "design.obj", "design_logo.jpg" }, Upload(web, gallery));
	});

	// A texture upload that fails after the model's upload opens no checkout (for the model's uuid).
	[Fact]
	public void FailedTextureUploadOpensNoCheckout() => Run(web =>
	{
		OpenMobileShop(LostPatternPot(0.7f));
		Assert.Equal(0.7f, PrintShopMenu.instance.DzbanekHeight);
		Game.Press("ExitWelcomePRINT");
		Price(null);
		web.Server.Stop();
		Game.Press("PrintPRINT");
		Web.RunUntil(() => EngineHost.CurrentScene != "PotteryShopMobile", 5);
		Assert.Equal("PotteryShopMobile", EngineHost.CurrentScene);
		Assert.DoesNotContain(reports, r => r.Contains("/en/embed/redirect/"));
	});

	// eButtonID reaches the mobile menu's Buttons by name, ignoring case (IMaterializePrintPRINT →
	// ImaterializePrintPRINT, no handler there); Back on the help page leaves with nothing uploaded.
	[Fact]
	public void ButtonsMapByNameAndBackLeavesWithoutUpload() => Run(web =>
	{
		OpenMobileShop(Pot(0.6f));
		PrintShopMenu.instance.ExitManual.GetComponent<PushButton>().ButtonID = eButtonID.IMaterializePrintPRINT;
		Game.Press("IMaterializePrintPRINT");
		Game.Run(1);

		Game.Press("ExitPrintingPRINT");
		Assert.True(Web.RunUntil(() => EngineHost.CurrentScene == "Pottery", 5));
		Assert.Equal(1, PlayerPrefs.GetInt("Start In Collection"));
		Assert.Equal(0, web.Count("sculpteo"));
	});
}
