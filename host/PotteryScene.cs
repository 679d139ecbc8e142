// Host: the "Pottery" scene: services, catalogue and mails, the wheel and pot, the menu with its 19 pages.
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using static SceneKit;

public static class PotteryScene
{
	/// <summary>
	/// Copied into SaveGame.Demo when the scene is built, so it must be set before then.
	/// </summary>
	public static bool Demo;

	public static void Register() { EngineHost.RegisterScene("Pottery", Build); }

	static void Build()
	{
		NewObject("Input3").AddComponent<Input3>();    // first: buttons read Input3.touches in the same frame
		Camera main = MakeCamera("Main Camera", null, new Vector3(0, 1.2f, -12), false, 5, 0);
		GameObject guiHandler = NewObject("GUICameraHandler", null, new Vector3(100, 0, 0));
		Camera gui = MakeCamera("GUICamera", guiHandler.transform, new Vector3(0, 0, -10), true, 2.4f, 1);
		GameObject light = NewObject("Light", null, new Vector3(2, 4, -3));
		light.AddComponent<Light>();
		light.AddComponent<LightSettings>();

		SaveGame save = NewObject("SaveGame").AddComponent<SaveGame>();
		save.Demo = Demo;
		// The save is limited to 12 pots. In demo mode only categories 0, 2 and 3 and three
		// collection slots are configured.
		save.MaxDzbaneksNo = 12;
		save.DemoKategorie = new int[] { 0, 2, 3 };
		save.DemoIleSlotowKolekcji = 3;
		IAPStore store = NewObject("IAPStore").AddComponent<IAPStore>();
		store.gameObject.AddComponent<IAPAndroid>();
		NewObject("WebCounters").AddComponent<WebCounters>();
		NewObject("IAPEventListener").AddComponent<IAPEventListener>();
		NewObject("QuestsClient").AddComponent<QuestsClient>();
		// The inventory must exist before the store products, because they take items 0 and 1 of
		// category 14 and mail index 5 (mail_6) from it.
		Inventory inv = MakeInventory();
		store.IAPItems = new IAPs[] {
			Product("pl.lorlarix.pottery.polish", "polish", inv.Kategorie[14].Lista[0].gameObject, inv.Kategorie[14].Lista[1].gameObject),
			Product("pl.lorlarix.pottery.facebook", "facebook", EngineHost.MakePrefab(new GameObject("facebook_like"))) };
		store.IAPItems[0].Mails = new GameObject[] { inv.mailbox.Mails[5].gameObject };   // a purchase moves it after the current mail

		// The preview is parented to the GUI camera's handler, so it moves with the GUI camera
		// when the handler moves.
		OrderPreview order = BuildOrderPreview(guiHandler.transform);
		WheelControl globus = Wheel(main);
		Sounds sounds = NewObject("Sounds").AddComponent<Sounds>();
		sounds.Sell = NewObject("Sell", sounds.transform).AddComponent<AudioSource>();
		sounds.Sold = NewObject("Sold", sounds.transform).AddComponent<AudioSource>();
		sounds.FireingStart = NewObject("FireingStart", sounds.transform).AddComponent<AudioSource>();

		GameMenu gm = NewObject("GameMenu").AddComponent<GameMenu>();
		// Fade In drives Fade from 0 to 1 over 0.3 s and fires onWylotEnd at its end. Fade Out
		// runs the reverse and fires onWlotEnd.
		Clip(gm.gameObject, "Fade In", 0.3f, "Fade", 0, 1, (0.3f, "onWylotEnd"));
		Clip(gm.gameObject, "Fade Out", 0.3f, "Fade", 1, 0, (0.3f, "onWlotEnd"));
		// The fader sits at z -9, one unit in front of the GUI camera at local z -10, and its
		// material is the only fade material.
		GameObject fader = Quad("Fader", guiHandler.transform, new Vector3(0, 0, -9), 8, 6);
		gm.FadeMaterials = new Material[] { fader.renderer.material };
		gm.GUICameraHandler = guiHandler;
		gm.GUICamera = gui;
		gm.MainCamera = main;
		gm.OrderPrev = order;
		gm.CameraControl = main.GetComponent<CameraMoveControl>();
		gm.Globus = globus;
		// BuildPages returns the Burn component of page 7, which the GameMenu keeps as its burn
		// controller.
		gm.burnController = BuildPages(gm, gui);
	}

	static IAPs Product(string id, string banner, params GameObject[] items)
	{
		// Each banner is a quad showing the product id. Its prefab is registered under "_banners/"
		// plus the same name stored in ButtonPrefabName, so a lookup by that name finds it.
		GameObject b = Quad("banner_" + banner, null, Vector3.zero, 2.4f, 0.8f);
		MakeText(b.transform, id, new Vector3(0, 0, -0.1f));
		EngineHost.RegisterResource("_banners/" + banner, EngineHost.MakePrefab(b));
		IAPs p = new IAPs();
		p.ProductID = id;
		p.ButtonPrefabName = banner;
		p.Items = items;
		p.Mails = new GameObject[0];
		return p;
	}

	// The ordered pot of a mail, as DzbanekSave XML (what SaveGame.SetObject stores).
	public static string PotXml(float height, float waist, Color color, int pattern)
	{
		DzbanekSave d = new DzbanekSave();
		d.height = height;
		d.version = 1;
		d.save_farby = new Color[32];
		// Seven ring scales are set, all 1 except ring 3, which takes the waist. With the values
		// from Mails, mail 2 gets height 0.6 and waist 1.0, mail 3 gets 0.7 and 0.7, and mail 4
		// gets 0.8 and 0.4.
		for (int i = 0; i < 7; i++) d.Skale[i] = Vector3.one * (i == 3 ? waist : 1f);
		for (int j = 0; j < 32; j++) d.save_farby[j] = color;
		// Only bands 10 to 13 get the pattern; all 32 bands get the one colour from the line
		// above.
		for (int j = 10; j < 14; j++) d.save_wzorkow[j].material_id = pattern;
		StringWriter w = new StringWriter();
		// The whole DzbanekSave is serialized into a string, which the mail carries as its ordered
		// pot.
		new XmlSerializer(typeof(DzbanekSave)).Serialize(w, d);
		return w.ToString();
	}

	// The mails (MailBox under the Inventory).
	public static MailBox Mails(Transform parent)
	{
		MailBox box = NewObject("MailBox", parent).AddComponent<MailBox>();
		box.Mails = new Email[6];   // mail_6 is the premium product's mail
		for (int n = 1; n <= 6; n++)
		{
			Email e = NewObject("mail_" + n, box.transform).AddComponent<Email>();
			// Every text field is a key built from the mail number. Mail 2's topic, for example,
			// is "ID_MAIL_2_TOPIC".
			string id = "ID_MAIL_" + n + "_";
			e.From = id + "FROM"; e.Topic = id + "TOPIC"; e.Tresc = id + "BODY";
			e.Odpowiedz = id + "REPLY"; e.OdpowiedzNegatywna = id + "REPLY_NEG";
			e.PictureName = "order" + n;
			// Mails 2 to 4 are orders with a photo and a reply. They pay 200·n (400, 600 and 800),
			// mail 3 asks for a red pot and the others a white one, and all use pattern 201.
			if (n >= 2 && n <= 4)
			{
				e.isPhoto = e.isReply = true;
				e.Dzbanek = PotXml(0.4f + 0.1f * n, 1.6f - 0.3f * n, n == 3 ? Color.red : Color.white, 201);
				e.KasaZaZamowienie = 200 * n;
			}
			// Mails 2 and 3 require one sent pot and mail 4 one sold pot; the rest have no
			// condition. Only mail 4 unlocks quests.
			e.WarunekWyslanychDzbankow = n == 2 || n == 3 ? 1 : 0;
			e.WarunekSprzedanychDzbankow = n == 4 ? 1 : 0;
			e.UnlockQuests = n == 4;
			// Mail n sits at index n-1, which is why Build takes mail_6 from index 5.
			box.Mails[n - 1] = e;
		}
		return box;
	}

	static OrderPreview BuildOrderPreview(Transform guiHandler)
	{
		OrderPreview op = NewObject("OrderPreview", guiHandler).AddComponent<OrderPreview>();
		// The clip drives Progress from 0 to 1 over two seconds and fires OrderSent when it ends.
		Clip(op.gameObject, "ProgressbarMail", 2f, "Progress", 0, 1, (2f, "OrderSent"));
		op.PhotoFrame = NewObject("PhotoFrame", op.transform);
		op.Photo = Quad("Photo", op.PhotoFrame.transform, Vector3.zero, 1.2f, 0.9f);
		op.Slider = Box("Slider", op.PhotoFrame.transform, Vector3.zero, new Vector3(1.2f, 0.9f, 0.2f));
		op.QuestPicture = Quad("QuestPicture", op.PhotoFrame.transform, new Vector3(0, 0, -0.01f), 1.2f, 0.9f);
		op.GwiazdkiKsztaltu = new GameObject[5];
		op.GwiazdkiZnaczkow = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Each of the two rows has five stars, 0.25 apart from x -0.5 to 0.5. Shape stars sit
			// at y -0.55 and pattern stars at -0.75; show counts the active ones in each row.
			op.GwiazdkiKsztaltu[i] = Quad("GwiazdkaKsztaltu" + i, op.PhotoFrame.transform, new Vector3(-0.5f + i * 0.25f, -0.55f, 0), 0.2f, 0.2f);
			op.GwiazdkiZnaczkow[i] = Quad("GwiazdkaZnaczkow" + i, op.PhotoFrame.transform, new Vector3(-0.5f + i * 0.25f, -0.75f, 0), 0.2f, 0.2f);
		}
		op.ProgressBarBox = NewObject("ProgressBarBox", op.transform, new Vector3(0, -1.5f, 0));
		op.ProgressBar = Quad("ProgressBar", op.ProgressBarBox.transform, Vector3.zero, 3, 0.2f);
		return op;
	}

	// The wheel (PotterWheel + its swap clip), the pot on it (Picker, SkinnedMesh), the Globus
	// (WheelControl with its layer-12 wheel and layer-13 pot colliders), themes and fly camera.
	static WheelControl Wheel(Camera main)
	{
		CameraMoveControl cam = main.gameObject.AddComponent<CameraMoveControl>();
		// PozycjaWylot equals the main camera's starting position. PozycjaWlot is a point one unit
		// higher and three units closer.
		cam.PozycjaWlot = new Vector3(0, 2.2f, -9);
		cam.PozycjaWylot = new Vector3(0, 1.2f, -12);
		PotterWheel wheel = NewObject("PotterWheel").AddComponent<PotterWheel>();
		// The wheel clip animates no property. It only fires PodmianaDzbana halfway through its
		// 0.6 s.
		Clip(wheel.gameObject, "PodmianaDzbana", 0.6f, null, 0, 0, (0.3f, "PodmianaDzbana"));
		wheel.ElementObracany = NewObject("Talerz", wheel.transform);
		// The pot is built at scale 1 under Talerz, so it turns with the wheel's rotating element.
		PotRig rig = MakePotRig(null, Vector3.zero, 1f, wheel.ElementObracany.transform);
		WheelControl globus = NewObject("Globus").AddComponent<WheelControl>();
		globus.Wheel = wheel;
		Box("WheelRim", globus.transform, new Vector3(0, -0.1f, 0), new Vector3(7, 0.2f, 7), 12);
		// The pot block is 5.4 tall and centred at 2.7, so it spans y 0 to 5.4 above the rim.
		Box("PotBlock", globus.transform, new Vector3(0, 2.7f, 0), new Vector3(2.4f, 5.4f, 2.4f), 13);
		Picker picker = NewObject("Picker").AddComponent<Picker>();
		picker.PunktyKontrolne = rig.Bones;
		picker.MeshFilterDzbanka = rig.Skin;
		picker.GlinaMaterial = rig.Frozen.material;
		// The texture is 64 rows high, so each of the 32 colour bands takes two rows; the readers
		// sample the even row.
		picker.TeksturaKolorow = new Texture2D(8, 64);
		// Thin, in the plane of the pot's axis: a touch's hit height is the height of the ring under the finger.
		picker.DzbanekCollider = AddBox(NewObject("DzbanekCollider"), new Vector3(4.4f, 5.8f, 0.1f), new Vector3(0, 2.8f, 0));
		picker.Stripes = new Renderer[32];
		// There is one stripe renderer per colour band, all under the pot rig's root.
		for (int i = 0; i < 32; i++) picker.Stripes[i] = NewObject("Stripe" + i, rig.Root).AddComponent<MeshRenderer>();
		ThemeControl themes = NewObject("ThemeControl").AddComponent<ThemeControl>();
		string[] names = { "Gniecenie", "Wypalanie", "Malowanie", "Kolekcja", "Aukcja", "Photo" };
		themes.Tematy = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			themes.Tematy[i] = Quad("Tlo" + names[i], themes.transform, new Vector3(0, 3, 8), 30, 20);
			// Of the six backgrounds, only the first, Gniecenie, starts active.
			themes.Tematy[i].SetActive(i == 0);
		}
		return globus;
	}

	static Burn BuildPages(GameMenu gm, Camera gui)
	{
		Transform root = NewObject("Menu").transform;
		ZALNORIA_Note note = root.gameObject.AddComponent<ZALNORIA_Note>();
		note._Text = "Pages lie 20 units apart in x; GameMenu.MoveGUICamera puts the GUI camera on one.";
		// The names and states arrays are aligned by index. Page i gets names[i] and states[i],
		// and MakePage uses i for its position.
		MenuPage[] p = new MenuPage[19];
		string[] names = { "MainMenu", "Modeling", "Painting", "Collection", "ShopPage", "ItemsSelector", "AboutPage", "Burn",
			"SellPage", "EmailBox", "Photo", "ComunitySendPage", "PremiumContentPage", "NewsPage", "PortalWelcomePage",
			"ShareWelcomePage", "QuestsPage", "ComunitySendSuccessPage", "SelectLanguagePage" };
		MenuState[] states = { MenuState.MainMenu, MenuState.Modeling, MenuState.Painting, MenuState.Collection, MenuState.Shop,
			MenuState.ItemsSelector, MenuState.About, MenuState.Burn, MenuState.Auction, MenuState.EmailBox, MenuState.PhotoPage,
			MenuState.PotteryPageSend, MenuState.PremiumContent, MenuState.News, MenuState.PortalWelcome, MenuState.ShareWelcome,
			MenuState.Quests, MenuState.PotteryPageSendSuccess, MenuState.SelectLanguage };
		for (int i = 0; i < 19; i++)
		{
			// The flag is true for pages 1, 2, 3, 6, 7, 8 and 10 (Modeling, Painting, Collection,
			// AboutPage, Burn, SellPage and Photo).
			p[i] = MakePage(root, names[i], i, states[i], i == 1 || i == 2 || i == 3 || i == 6 || i == 7 || i == 8 || i == 10);
			p[i].gameObject.AddComponent<IconGlueMaster>();
		}
		// These assignments depend on the order of the names array; reordering it means
		// renumbering here too.
		gm.MainMenuPage = p[0]; gm.ModelingPage = p[1]; gm.PaintingPage = p[2]; gm.CollectionPage = p[3];
		gm.ShopPage = p[4]; gm.ItemsSelector = p[5]; gm.AboutPage = p[6]; gm.BurnPage = p[7]; gm.SellPage = p[8];
		gm.EmailBox = p[9]; gm.PhotoPage = p[10]; gm.ComunitySendPage = p[11]; gm.PremiumContentPage = p[12];
		gm.NewsPage = p[13]; gm.PortalWelcomePage = p[14]; gm.ShareWelcomePage = p[15]; gm.QuestsPage = p[16];
		gm.ComunitySendSuccessPage = p[17]; gm.SelectLanguagePage = p[18];
		gm.AktywneMenu = p[0];

		// Burn is built first because the buttons on Modeling and Painting take it. Modeling then
		// runs before Painting, which hands its Ready button to the Tutorial that Modeling
		// returns.
		Burn burn = BurnPage(p[7]);
		MainMenu(p[0]);
		Painting(p[2], burn, Modeling(p[1], burn));
		gm.collection_page = Collection(p[3]);
		Shop(p[4]);
		Selectors(p[5]);
		gm.SelectedLanguageIndicator = About(p[6]);
		Sell(p[8]);
		Email(p[9], gui);
		p[10].gameObject.AddComponent<PhotoShoot>();
		gm.community_page = Community(p[11]);
		Premium(p[12]);
		News(p[13], gui, p[0]);
		MakeButton(p[14], Buttons.PottryPage, new Vector3(-1, -1.2f, 0), "ID_GUI_COMMUNITY");
		MakeButton(p[14], Buttons.MainMenu, new Vector3(1.5f, -1.2f, 0), "ID_GUI_BACK");
		MakeText(Content(p[14]), "ID_GUI_PORTAL_WELCOME", new Vector3(-2.5f, 1.5f, 0));
		MakeButton(p[15], Buttons.Facebook, new Vector3(-1, -1.2f, 0), "ID_GUI_LOGIN");
		MakeButton(p[15], Buttons.MainMenu, new Vector3(1.5f, -1.2f, 0), "ID_GUI_BACK");
		MakeText(Content(p[15]), "ID_GUI_SHARE_WELCOME", new Vector3(-2.5f, 1.5f, 0));
		Quests(p[16]);
		SendSuccess(p[17]);
		Languages(p[18]);
		return burn;
	}

	static readonly float[] Col = { -2.6f, -1.2f, 0.2f, 1.6f };
	static readonly float[] Row = { 1.4f, 0f, -1.4f };
	/// <summary>
	/// This is the four-by-three button grid. Columns run 1.4 apart from x -2.6 to 1.6 and rows run
	/// from y 1.4 down to -1.4, so At(3, 2) is the bottom-right spot (1.6, -1.4).
	/// </summary>
	static Vector3 At(int col, int row) { return new Vector3(Col[col], Row[row], 0); }

	static void MainMenu(MenuPage page)
	{
		MainmenuPage m = page.gameObject.AddComponent<MainmenuPage>();
		m.CreateButton = MakeButton(page, Buttons.Create, At(0, 0)).gameObject;
		m.CollectionButton = MakeButton(page, Buttons.YourCollection, At(1, 0), "ID_GUI_COLLECTION").gameObject;
		m.ShopButton = MakeButton(page, Buttons.Shop, At(2, 0)).gameObject;
		m.PremiumContentButton = MakeButton(page, Buttons.PremiumContent, At(3, 0), "ID_GUI_PREMIUM").gameObject;
		GameObject mail = MakeButton(page, Buttons.EmailBox, At(0, 1), "ID_GUI_MAILS").gameObject;
		m.AboutButton = MakeButton(page, Buttons.About, At(1, 1)).gameObject;
		m.PageButton = MakeButton(page, Buttons.PottryPage, At(2, 1), "ID_GUI_COMMUNITY").gameObject;
		m.NewsButton = MakeButton(page, Buttons.News, At(3, 1)).gameObject;
		m.GameCenterButton = MakeButton(page, Buttons.GameCenter, At(0, 2), "ID_GUI_GAMECENTER").gameObject;
		m.GameCenterAchievementsButton = MakeButton(page, Buttons.GameCenter_Achievements, At(1, 2), "ID_GUI_GAMECENTER").gameObject;
		// The stored object is the button's parent, and it is hidden at start, so the whole
		// buy-full button is hidden with it.
		m.Buyfullversion = MakeButton(page, Buttons.BuyFull, At(2, 2), "ID_GUI_BUY").gameObject.transform.parent.gameObject;
		m.Buyfullversion.SetActive(false);
		MakeButton(page, Buttons.QuitGame, At(3, 2), "ID_GUI_QUIT");
		m.NewMail = Quad("NewMail", mail.transform, new Vector3(0.3f, 0.3f, -0.01f), 0.25f, 0.25f);
		m.NewMail.AddComponent<FastGUITextureC>();
		m.CreateFlashIcon = Quad("CreateFlashIcon", m.CreateButton.transform, new Vector3(-0.3f, 0.3f, -0.01f), 0.25f, 0.25f);
		m.CreateFlashIcon.AddComponent<FastGUITextureC>();
		m.CreateFlashIconColorRed = Color.red;
		// The collection-full alert reuses the Create flash icon rather than a separate object.
		m.CollectionFullAlert = m.CreateFlashIcon;
		m.UnlockingPremiumContentQuest = 2;
		GameObject hint = NewObject("TutorialHint", Content(page), new Vector3(-2.6f, 2f, 0));
		MakeText(hint.transform, "ID_TUTORIAL_HINT", Vector3.zero);
		// SuperTutorial sits at the scene root, but its hint text is part of the main menu page's
		// content.
		NewObject("SuperTutorial").AddComponent<SuperTutorial>().Hint = hint;
	}

	static Tutorial Modeling(MenuPage page, Burn burn)
	{
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
		MakeButton(page, Buttons.Reset, At(0, 2));
		MakeButton(page, Buttons.Burn, At(3, 2)).burnControll = burn;
		MakeButton(page, Buttons.GlinkaSelector, At(3, 0), "ID_GUI_MATERIALS");
		Tutorial t = NewObject("Tutorial", Content(page)).AddComponent<Tutorial>();
		// All three tutorial texts share one position.
		t.Tutorial1 = MakeText(t.transform, "ID_TUTORIAL_1", new Vector3(-1.5f, -2f, 0)).gameObject;
		t.Tutorial2 = MakeText(t.transform, "ID_TUTORIAL_2", new Vector3(-1.5f, -2f, 0)).gameObject;
		t.Tutorial3 = MakeText(t.transform, "ID_TUTORIAL_3", new Vector3(-1.5f, -2f, 0)).gameObject;
		return t;
	}

	static void Painting(MenuPage page, Burn burn, Tutorial tutorial)
	{
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
		MakeButton(page, Buttons.Reset, At(0, 2));
		WlatujacyButton ready = MakeButton(page, Buttons.Ready, At(3, 2));
		ready.burnControll = burn;
		tutorial.ReadyButton = ready.gameObject;
		MakeButton(page, Buttons.BrushesSelector, At(3, 0), "ID_GUI_PATTERNS");
		MakeButton(page, Buttons.ColorsSelector, At(3, 1), "ID_GUI_PAINTING");
		// The Ornaments component rides on the ornament-selector button itself.
		MakeButton(page, Buttons.OrnametSelector, At(0, 1), "ID_GUI_ORNAMENTS").gameObject.AddComponent<Ornaments>();
	}

	// A MenuSelector strip: its own collider (drag/tap area), the items folder and the item prefab
	// (a layer-11 quad with MenuSelectorItem and a Podpis caption whose text formats the price).
	static MenuSelector MakeSelector(Component page, string name, float y, SelectorButtonMode mode)
	{
		GameObject go = NewObject(name, Content(page), new Vector3(0, y, 0));
		// The strip's box is six units wide, matching the left and right borders at x -3 and 3.
		AddBox(go, new Vector3(6, 0.9f, 0.2f));
		MenuSelector s = go.AddComponent<MenuSelector>();
		s.ItemsFolder = NewObject("Items", go.transform);
		s.LeftBorder = NewObject("Left", go.transform, new Vector3(-3, 0, 0)).transform;
		s.RightBorder = NewObject("Right", go.transform, new Vector3(3, 0, 0)).transform;
		GameObject item = Quad("Item", null, Vector3.zero, 0.6f, 0.6f, ItemLayer);
		AddBox(item, new Vector3(0.6f, 0.6f, 0.2f));
		MenuSelectorItem it = item.AddComponent<MenuSelectorItem>();
		it.ButtonMode = mode;
		if (mode != SelectorButtonMode.CollectionItem && mode != SelectorButtonMode.SelectMaterial)   // pots and brushes show only their picture
		{
			it.Podpis = MakeText(item.transform, "ID_GUI_PRICE", new Vector3(0, -0.4f, 0));
			// The caption text is set to "{0}", which serves as the placeholder the price is
			// formatted into.
			it.Podpis.text = "{0}";
		}
		// A deselected item is dimmed to 70% of white; select and focus are plain white.
		it.SelectColor = Color.white; it.FocusColor = Color.white; it.DeselectColor = Color.white * 0.7f;
		s.ItemPrefab = EngineHost.MakePrefab(item);
		return s;
	}

	static CollectionPage Collection(MenuPage page)
	{
		CollectionPage c = page.gameObject.AddComponent<CollectionPage>();
		MakeSelector(page, "CollectionSelector", -1.8f, SelectorButtonMode.CollectionItem);
		c.SellButton = MakeButton(page, Buttons.Auction, At(3, 0), "ID_GUI_SELL").gameObject;
		c.MenuButton = MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU").gameObject;
		c.PhotoButton = MakeButton(page, Buttons.Gallery, At(0, 1), "ID_GUI_GALLERY").gameObject;
		c.PrintButton = MakeButton(page, Buttons.PrintShop, At(1, 0), "ID_GUI_PRINT").gameObject;
		c.PortalButton = MakeButton(page, Buttons.Comunity, At(2, 0), "ID_GUI_SHARE").gameObject;
		WlatujacyButton send = MakeButton(page, Buttons.SellOrdered, At(3, 1), "ID_GUI_SEND");
		// The existing note explains this flag; the button's id is SellOrdered, which is the id
		// used to press it.
		send.OrderSend = true;   // opening its slider brings the order photo to the middle
		c.SendOrderButton = send.gameObject;
		c.DestroyButton = MakeButton(page, Buttons.DestroyPot, At(1, 1), "ID_GUI_DESTROY").gameObject;
		c.CreateButton = MakeText(Content(page), "ID_GUI_CREATE", new Vector3(-2.6f, 2.1f, 0)).GetComponent<TextSettings>();
		return c;
	}

	static void Shop(MenuPage page)
	{
		ShopPage s = page.gameObject.AddComponent<ShopPage>();
		s.SelektorKategori = MakeSelector(page, "CategorySelector", 0.3f, SelectorButtonMode.SelectShopCategory);
		s.SelektorItemsow = MakeSelector(page, "ItemSelector", -1.1f, SelectorButtonMode.SelectShopItem);
		s.BuyButton = MakeButton(page, Buttons.Buy, new Vector3(2.6f, 1.5f, 0)).gameObject;
		MakeButton(page, Buttons.MainMenu, new Vector3(-2.6f, 1.5f, 0), "ID_GUI_MAIN_MENU");
		MakeText(Content(page), "ID_GUI_COINS", new Vector3(-0.5f, 1.9f, 0));
		// Money has no key text and starts as the "{0}" placeholder for the coin count.
		s.Money = MakeText(Content(page), null, new Vector3(-0.5f, 1.5f, 0), "Money");
		s.Money.text = "{0}";
	}

	static void Selectors(MenuPage page)
	{
		BrushSelectorPage b = page.gameObject.AddComponent<BrushSelectorPage>();
		b.CategorySelector = MakeSelector(page, "CategorySelector", -1.3f, SelectorButtonMode.SelectMaterialCategory);
		b.BrushSelector = MakeSelector(page, "BrushSelector", -2f, SelectorButtonMode.SelectMaterial);
		MakeButton(page, Buttons.Create, new Vector3(-2.6f, 1.5f, 0), "ID_GUI_BACK");
		MakeButton(page, Buttons.Undo, new Vector3(2.6f, 1.5f, 0));
	}

	static LanguageFlag About(MenuPage page)
	{
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
		MakeButton(page, Buttons.OnlineHelp, At(0, 1), "ID_GUI_ABOUT");
		MakeButton(page, Buttons.MoreGames, At(0, 2), "ID_GUI_MORE_GAMES");
		MakeButton(page, Buttons.RestoreTransactions, At(3, 0), "ID_GUI_RESTORE");
		MakeButton(page, Buttons.MuteSound, At(3, 1), "ID_GUI_SOUND");
		MakeButton(page, Buttons.AdresWWW, At(1, 2), "ID_GUI_ABOUT");
		WlatujacyButton lang = MakeButton(page, Buttons.LanguageMenuButton, At(3, 2), "ID_GUI_LANGUAGE");
		LanguageFlag flag = lang.gameObject.AddComponent<LanguageFlag>();
		// There are 12 flag quads, one per language button on the language page. Each is also made
		// into a prefab.
		flag.Flags = new FastGUITextureC[12];
		for (int i = 0; i < 12; i++)
		{
			GameObject f = Quad("Flag" + i, null, Vector3.zero, 0.4f, 0.3f);
			f.renderer.material.SetTexture("_MainTex", new Texture2D(4, 4));
			flag.Flags[i] = f.AddComponent<FastGUITextureC>();
			EngineHost.MakePrefab(f);
		}
		GameObject text = Box("AboutText", Content(page), new Vector3(-1.6f, 1.6f, 0), new Vector3(3, 1, 0.2f));
		MakeText(text.transform, "ID_GUI_ABOUT_TEXT", Vector3.zero);
		EmailSlider scroll = text.AddComponent<EmailSlider>();   // drags the about text (allCameras[1] is the GUI camera)
		scroll.Slider = text.transform.GetChild(0).gameObject;
		scroll.Czulosc = 0.2f;
		return flag;
	}

	static Burn BurnPage(MenuPage page)
	{
		Burn burn = page.gameObject.AddComponent<Burn>();
		// NormalFX is created at the scene root slightly above the wheel, not under the Burn page.
		burn.NormalFX = NewObject("NormalFX", null, new Vector3(0, 0.1f, 0));
		burn.BurnDoneButton = MakeButton(page, Buttons.BurnDone, At(3, 2), "ID_GUI_BURN_DONE").gameObject;
		MakeText(Content(page), "ID_GUI_BURNING", new Vector3(-0.5f, 2f, 0));
		return burn;
	}

	static void Sell(MenuPage page)
	{
		Sell sell = page.gameObject.AddComponent<Sell>();
		page.gameObject.AddComponent<Wyceniacz>();
		sell.SoldText = MakeText(Content(page), "ID_GUI_SOLD_FOR", new Vector3(-1f, 2.1f, 0), "SoldText").gameObject;
		// The sold text carries its own AudioSource.
		sell.SoldText.AddComponent<AudioSource>();
		MakeButton(page, Buttons.SellDone, At(3, 2), "ID_GUI_SELL_DONE");
	}

	static UniversalSlider Scroller(Transform parent, Camera gui, Vector3 pos, params GameObject[] slide)
	{
		// The 4 × 2.5 box is the drag area; the GUI camera is the one the slider works with.
		GameObject go = Box("Scroller", parent, pos, new Vector3(4, 2.5f, 0.2f));
		UniversalSlider u = go.AddComponent<UniversalSlider>();
		u.camera = gui;
		u.ObjectsToSlide = slide;
		return u;
	}

	static void Email(MenuPage page, Camera gui)
	{
		EmailPage e = page.gameObject.AddComponent<EmailPage>();
		Transform c = Content(page);
		e.MailRoot = NewObject("MailRoot", c);
		e.Picture = Quad("Picture", e.MailRoot.transform, new Vector3(1.9f, 0.6f, 0), 1.4f, 1.1f);
		e.From = MakeText(e.MailRoot.transform, null, new Vector3(-2.2f, 2f, 0), "From");
		e.Topic = MakeText(e.MailRoot.transform, null, new Vector3(-2.2f, 1.7f, 0), "Topic");
		e.MessageNumber = MakeText(e.MailRoot.transform, "ID_GUI_MESSAGE", new Vector3(0.8f, 2f, 0));
		GameObject body = NewObject("Body", e.MailRoot.transform, new Vector3(-2.2f, 1.3f, 0));
		e.BodyWithPicture = MakeTextBlock(body.transform, Vector3.zero, 34);
		e.BodyNoPicture = MakeTextBlock(body.transform, Vector3.zero, 50);
		// Both body variants sit at the same spot and are slid together by BodySlider.
		e.BodySlider = Scroller(c, gui, new Vector3(-0.6f, 0.3f, 0), e.BodyWithPicture.gameObject, e.BodyNoPicture.gameObject);
		e.ReplyBox = NewObject("ReplyBox", e.MailRoot.transform, new Vector3(-2.2f, -0.6f, 0));
		e.Reply = MakeTextBlock(e.ReplyBox.transform, Vector3.zero, 50, 1f);
		e.ReplySlider = Scroller(e.ReplyBox.transform, gui, new Vector3(2.2f, -0.4f, 0), e.Reply.gameObject);
		e.ExitButton = MakeButton(page, Buttons.MainMenu, new Vector3(-2.6f, -1.7f, 0), "ID_GUI_MAIN_MENU").gameObject;
		e.PrevButton = MakeButton(page, Buttons.PrevMail, new Vector3(-0.8f, -1.7f, 0)).gameObject;
		e.NextButton = MakeButton(page, Buttons.NextMail, new Vector3(0.6f, -1.7f, 0)).gameObject;
		// This button has the No id but is labelled as the order button.
		MakeButton(page, Buttons.No, new Vector3(2.4f, -1.7f, 0), "ID_GUI_ORDER");
	}

	static ComunityPage Community(MenuPage page)
	{
		ComunityPage c = page.gameObject.AddComponent<ComunityPage>();
		c.CommunityPanel = NewObject("CommunityPanel", Content(page));
		c.Picture = Quad("Picture", c.CommunityPanel.transform, new Vector3(0, 0.5f, 0), 1.6f, 1.6f);
		c.name = MakeText(c.CommunityPanel.transform, null, new Vector3(-1, 1.8f, 0), "Name");
		// The name text starts as the "{0}" placeholder.
		c.name.text = "{0}";
		MakeButton(page, Buttons.Yes, At(3, 2));
		MakeButton(page, Buttons.No, At(0, 2));
		MakeButton(page, Buttons.Logout, At(3, 0));
		return c;
	}

	static void Premium(MenuPage page)
	{
		PremiumContentPage pc = page.gameObject.AddComponent<PremiumContentPage>();
		GameObject slider = Box("Slider", Content(page), Vector3.zero, new Vector3(3, 4, 0.2f));
		pc.Slider = slider.AddComponent<NewSlider>();
		pc.Slider.Delta = 1f;
		pc.Slider.SliderParent = NewObject("Banners", slider.transform).transform;
		pc.SelectionArrow = Quad("SelectionArrow", Content(page), new Vector3(-1.8f, 0, 0), 0.3f, 0.3f);
		pc.BuyButton = MakeButton(page, Buttons.Buy, At(3, 2)).gameObject;
		// OK shares the Buy id with the button above it. The press command taps whichever of the
		// two it finds visible first.
		pc.OKButton = MakeButton(page, Buttons.Buy, At(3, 1), "ID_GUI_YES").gameObject;
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
	}

	static void News(MenuPage page, Camera gui, MenuPage main)
	{
		GameObject pic = Quad("NewsPicture", Content(page), new Vector3(0.5f, 0, 0), 4, 3);
		AddBox(pic, new Vector3(4, 3, 0.2f));
		News n = pic.AddComponent<News>();
		n.camera = gui;
		n.PicAdress = "http://news.example/pottery/news.png";
		n.VerAdress = "http://news.example/pottery/version.txt";
		n.LnkAdress = "http://news.example/pottery/link.txt";
		n.defaultTextureFull = new Texture2D(4, 4);
		WlatujacyButton news = null;
		// The last News button found on the main menu, inactive ones included, receives the
		// exclamation mark.
		foreach (WlatujacyButton b in main.gameObject.GetComponentsInChildren<WlatujacyButton>(true)) if (b.ButtonId == Buttons.News) news = b;
		n.ExclamationSign = MakeText(news.transform, "!", new Vector3(0.3f, 0.3f, -0.01f), "Exclamation").gameObject;   // shown by `show` while its renderer is on
		n.ExclamationSign.renderer.enabled = false;
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
		MakeText(Content(page), "ID_GUI_NEWS_TITLE", new Vector3(-1f, 2f, 0));
	}

	static void Quests(MenuPage page)
	{
		QuestsPage q = page.gameObject.AddComponent<QuestsPage>();
		Transform c = Content(page);
		q.Gazeta = Quad("Gazeta", c, new Vector3(0.5f, 0, 0.01f), 4, 4.2f);
		q.QuestPicture = Quad("QuestPicture", c, new Vector3(0.5f, 0.8f, 0), 1.6f, 1.6f);
		// The frame sits at z 0.005, behind the 1.6 picture at z 0 and in front of the newspaper
		// at z 0.01. Being larger, it shows as a border around the picture.
		q.QuestPictureRamka = Quad("QuestPictureRamka", c, new Vector3(0.5f, 0.8f, 0.005f), 1.8f, 1.8f);
		MakeText(c, "ID_GUI_QUEST_TITLE", new Vector3(-1f, 2.1f, 0));
		q.RewardRoot = NewObject("RewardRoot", c, new Vector3(-1f, -0.6f, 0));
		MakeText(q.RewardRoot.transform, "ID_GUI_REWARD", Vector3.zero);
		q.RewardValue = MakeText(q.RewardRoot.transform, null, new Vector3(1.2f, 0, 0), "RewardValue");
		q.TimerText = MakeText(c, null, new Vector3(-1f, -1.0f, 0), "Timer");
		q.AcceptedText = MakeText(c, null, new Vector3(1.4f, -1.0f, 0), "Accepted");
		q.SuccessfulText = MakeText(c, null, new Vector3(1.4f, -1.3f, 0), "Successful");
		q.ReplyRamka = NewObject("ReplyRamka", c, new Vector3(-1f, -1.6f, 0));
		// The reply starts with the first positive key; both lists give two keys each.
		q.Reply = MakeText(q.ReplyRamka.transform, "ID_QUEST_POS_1", Vector3.zero).GetComponent<TextSettings>();
		q.ReplyPositive = new string[] { "ID_QUEST_POS_1", "ID_QUEST_POS_2" };
		q.ReplyNegative = new string[] { "ID_QUEST_NEG_1", "ID_QUEST_NEG_2" };
		q.AcceptButton = MakeButton(page, Buttons.AcceptQuest, At(3, 2), "ID_GUI_ACCEPT").gameObject;
		MakeButton(page, Buttons.MainMenu, At(0, 0), "ID_GUI_MAIN_MENU");
		MakeButton(page, Buttons.YourCollection, At(0, 2), "ID_GUI_COLLECTION");
	}

	static void SendSuccess(MenuPage page)
	{
		ComunitySendSuccessPage s = page.gameObject.AddComponent<ComunitySendSuccessPage>();
		s.OkText = MakeText(Content(page), "ID_GUI_SEND_SUCCESS", new Vector3(-1.5f, 1.5f, 0)).gameObject;
		s.FailedText = MakeText(Content(page), "ID_GUI_NO", new Vector3(-1.5f, 1.2f, 0)).gameObject;
		s.GoToButton = MakeButton(page, Buttons.PotteryPageHotPot, At(3, 2), "ID_GUI_COMMUNITY").gameObject;
		MakeButton(page, Buttons.MainMenu, At(0, 2), "ID_GUI_MAIN_MENU");
	}

	static void Languages(MenuPage page)
	{
		SelectLanguagePage s = page.gameObject.AddComponent<SelectLanguagePage>();
		s.KoreanFontFixPrefab = EngineHost.MakePrefab(new GameObject("KoreanFontFix"));
		Buttons[] ids = { Buttons.LanguageButtonEN, Buttons.LanguageButtonFR, Buttons.LanguageButtonIT, Buttons.LanguageButtonPL,
			Buttons.LanguageButtonDE, Buttons.LanguageButtonCN, Buttons.LanguageButtonJP, Buttons.LanguageButtonES,
			Buttons.LanguageButtonRU, Buttons.LanguageButtonKR, Buttons.LanguageButtonPT, Buttons.LanguageButtonAR };
		string[] names = { "English", "Francais", "Italiano", "Polski", "Deutsch", "Chinese", "Japanese", "Espanol",
			"Russian", "Korean", "Portugues", "Arabic" };
		for (int i = 0; i < 12; i++)
		{
			// The buttons form four per row, 1.4 apart. Language i = 5 lands in column 1, row 1,
			// at (-1.2, 0).
			WlatujacyButton b = MakeButton(page, ids[i], new Vector3(-2.6f + (i % 4) * 1.4f, 1.4f - (i / 4) * 1.4f, 0), names[i]);
			if (ids[i] == Buttons.LanguageButtonKR) s.KoreanButton = b.gameObject;
		}
		// At(3, 2) is already taken by the twelfth language, so the back button is moved 1.2
		// further right, to (2.8, -1.4).
		MakeButton(page, Buttons.MainMenu, At(3, 2) + new Vector3(1.2f, 0, 0), "ID_GUI_BACK");
	}
}
