// Host: the print-shop scenes ("PotteryShopMobile" and the web print shop "PotteryShopWeb"), built from code.
using UnityEngine;
using static SceneKit;

/// <summary>
/// Builds the mobile and web print-shop scenes from code through a single Build method; the web
/// flag picks which menu and loader components to add and how the controls are laid out. Build
/// creates the inventory, camera pivot, cameras, light and pot rig. It then creates a PrintShop
/// that reads the pot's frozen mesh, and a menu whose shared fields are set through a dynamic
/// reference. The mobile layout splits its controls across three pages. The web layout puts them on
/// one GUI object and loads WebPotPath when the host's external "SayHello" call arrives. Push,
/// Panel and Ruler build the reusable pieces.
/// </summary>
public static class PrintShopScenes
{
	// The pot the host's web page hands to the web shop (LoadPot), "user/pot"; set by `--web-shop <path>`.
	public static string WebPotPath = "24862/331219";

	public static void Register()
	{
		// The lambdas hold off Build until EngineHost invokes them for that scene name.
		EngineHost.RegisterScene("PotteryShopMobile", () => Build(false));
		EngineHost.RegisterScene("PotteryShopWeb", () => Build(true));
	}

	static void Build(bool web)
	{
		// The inventory is made first because its ornament category fills the loader's
		// PrintMaterials at the end of Build.
		Inventory inv = MakeInventory();
		GameObject pivot = NewObject("CameraPivot");
		pivot.AddComponent<CameraPivotPrintShop>();
		// The main camera is a child of the pivot at z = -4, so moving or turning the pivot
		// carries the camera with it.
		MakeCamera("Main Camera", pivot.transform, new Vector3(0, 0, -4), false, 5, 0);
		NewObject("Light", null, new Vector3(2, 4, -3)).AddComponent<Light>();
		PotRig rig = MakePotRig(null, Vector3.zero, 0.35f, null);
		// The GUI camera is orthographic at x = 100, where the pages and the web GUI object sit,
		// and its depth 1 draws it over the main camera at depth 0.
		Camera gui = MakeCamera("GUICamera", null, new Vector3(100, 0, -10), true, 2.4f, 1);

		PrintShop shop = NewObject("PrintShop").AddComponent<PrintShop>();
		shop.mf = rig.Frozen.GetComponent<MeshFilter>();
		shop.mtl = (TextAsset)Resources.Load("print/design");    // design.mtl: Resources/print/design.txt
		shop.PrintLogoSTexture = new Texture2D(4, 4);
		shop.PrintLogoMTexture = new Texture2D(4, 4);
		shop.PrintLogoLTexture = new Texture2D(4, 4);
		shop.PrintLogoJajo = new Texture2D(4, 4);
		shop.Dzbanek = rig.Frozen.gameObject;
		shop.KolorX = new RenderTexture(256, 256, 0);

		GameObject menuGo = NewObject(web ? "PrintShopMenuWEB" : "PrintShopMenu");
		// Casting to object gives the conditional a single type; the dynamic assignments below
		// bind at run time, so a field absent from the chosen menu type throws here.
		dynamic menu = web ? (object)menuGo.AddComponent<PrintShopMenuWEB>() : menuGo.AddComponent<PrintShopMenu>();
		menu.GUICamera = gui;
		menu.MainCameraPivot = pivot;
		menu.PivotStartPos = 2f;
		menu.PivotEndPos = 0.5f;
		menu.HeightEasing = new AnimationCurve();
		menu.ButtonEasing = new AnimationCurve();
		menu.Dzbanek = rig.Frozen.gameObject;
		menu.print_shop = shop;
		menu.MiaraWysokosci = Ruler();

		Component setup, upload;
		// In the web scene setup and upload are the same transform, so every setup and upload
		// control lands on one object in front of the GUI camera.
		if (web) setup = upload = NewObject("GUI", null, new Vector3(100, 0, 0)).transform;
		else
		{
			Transform root = NewObject("Pages").transform;
			MenuPage[] p = new MenuPage[3];
			for (int i = 0; i < 3; i++)
			{
				// MakePage places the pages at x = 100, 120 and 140, so the menu shows one page at
				// a time.
				p[i] = MakePage(root, new[] { "ManualPage", "SetupPage", "UploadingPage" }[i], i, MenuState.None, true);
				p[i].gameObject.AddComponent<IconGlueMaster>();
			}
			menu.ManualPage = p[0];
			menu.SetupPage = p[1];
			menu.UploadingPage = p[2];
			setup = p[1];
			upload = p[2];
		}
		// The three size buttons are stacked 1 unit apart at x = -2.8, at the same heights as the
		// mobile glow panels.
		menu.Size0Button = Push(setup, eButtonID.Size0PRINT, new Vector3(-2.8f, 1.2f, 0), "S");
		menu.Size1Button = Push(setup, eButtonID.Size1PRINT, new Vector3(-2.8f, 0.2f, 0), "M");
		menu.Size2Button = Push(setup, eButtonID.Size2PRINT, new Vector3(-2.8f, -0.8f, 0), "L");
		menu.PrintButton = Push(setup, eButtonID.PrintPRINT, new Vector3(2.6f, -1.8f, 0), "Print");
		GameObject price = Panel(setup, "PriceRamka", new Vector3(2.4f, 1.7f, 0), 1.8f, 0.6f, null);
		menu.PriceRamka = price;
		menu.PriceText = MakeText(price.transform, "", new Vector3(0, 0, -0.01f), "PriceText");
		GameObject uploading = Panel(upload, "Uploading", new Vector3(0, -0.1f, 0), 3, 0.6f, null);
		menu.Uploading = uploading;
		menu.UploadingText = MakeText(uploading.transform, "", new Vector3(0, 0, -0.01f), "UploadingText");
		GameObject progress = Panel(upload, "UploadingProgress", new Vector3(0, -0.7f, 0), 2, 0.3f, null);
		PrintUploadProgress dots = progress.AddComponent<PrintUploadProgress>();
		dots.Dots = new GameObject[5];
		// With a 0.4 step from -0.8, the five dots sit at x = -0.8, -0.4, 0, 0.4 and 0.8 across
		// the 2-wide bar.
		for (int i = 0; i < 5; i++) dots.Dots[i] = Quad("Dot" + i, progress.transform, new Vector3(-0.8f + i * 0.4f, 0, -0.01f), 0.2f, 0.2f);
		menu.UploadingProgress = progress;
		// In the web scene upload has no "Content" child, so Content falls back to the transform
		// itself.
		shop.ProgressValue = MakeText(Content(upload), "", new Vector3(0, -1.1f, 0), "ProgressValue");

		GameObject loaderGo = NewObject("ViewerLoader");
		dynamic loader = web ? (object)loaderGo.AddComponent<ViewerLoaderWWW>() : loaderGo.AddComponent<ViewerLoader>();
		if (web)
		{
			// The implicit conversion from dynamic succeeds because this branch always added
			// PrintShopMenuWEB.
			PrintShopMenuWEB w = menu;
			// The welcome: Logo (shown by the menu's Start) fades in with its children Ramka, HelpButton and
			// ExitWelcomeButton, each a PopupElement that ExitWelcomePRINT hides. Their PopupElements start
			// before Logo's, so Logo's switching off does not put off their Start until it shows.
			GameObject logo = Quad("Logo", setup.transform, new Vector3(0, 2.1f, 0.05f), 2.4f, 0.4f);
			MakeText(logo.transform, "3D print shop", new Vector3(0, 0, -0.01f));
			w.Ramka = Panel(logo.transform, "Ramka", new Vector3(0, -0.9f, 0), 3.6f, 1.6f, "Your pot, printed in 3D. Choose a size and print.");
			w.HelpButton = Push(logo.transform, eButtonID.ShowHelpPRINT, new Vector3(0.4f, -1.5f, -0.05f), "Help");
			w.ExitWelcomeButton = Push(logo.transform, eButtonID.ExitWelcomePRINT, new Vector3(1.4f, -1.5f, -0.05f), "OK");
			logo.AddComponent<PopupElement>();
			w.Logo = logo;
			w.SizeText = Panel(setup, "SizeText", new Vector3(-2.8f, 2f, 0), 1, 0.3f, "Size");
			w.SizeGlowIcon = Panel(setup, "SizeGlowIcon", new Vector3(-2.8f, 0.2f, 0.05f), 1, 0.7f, null);
			// The Unity null test on loaderGo makes the hook do nothing once that object is
			// destroyed; RequireReceiver logs an error if nothing on it handles LoadPot.
			EngineHost.ExternalCallHook = (f, a) => { if (f == "SayHello" && loaderGo) loaderGo.SendMessage("LoadPot", WebPotPath, SendMessageOptions.RequireReceiver); };
		}
		else
		{
			PrintShopMenu m = menu;
			m.ManualText = Panel(m.ManualPage, "ManualText", new Vector3(0, 0.8f, 0), 5, 2, "Choose the size of your pot, then print it in 3D.");
			m.ExitManual = Push(m.ManualPage, eButtonID.ExitWelcomePRINT, new Vector3(2.6f, -1.8f, 0), "OK");
			m.ExitManualToMenu = Push(m.ManualPage, eButtonID.ExitPrintingPRINT, new Vector3(-2.6f, -1.8f, 0), "Back");
			m.SizeGlowIcon1 = Panel(setup, "SizeGlow1", new Vector3(-2.8f, 1.2f, 0.05f), 1, 0.7f, null);
			m.SizeGlowIcon2 = Panel(setup, "SizeGlow2", new Vector3(-2.8f, 0.2f, 0.05f), 1, 0.7f, null);
			m.SizeGlowIcon3 = Panel(setup, "SizeGlow3", new Vector3(-2.8f, -0.8f, 0.05f), 1, 0.7f, null);
			m.ManualButton = Push(setup, eButtonID.ManualPRINT, new Vector3(-2.8f, -1.9f, 0), "Help");
			m.ExitButton = Push(setup, eButtonID.ExitPrintingPRINT, new Vector3(2.6f, 0.4f, 0), "Back");
			m.ExitUploading = Push(upload, eButtonID.ExitPrintingPRINT, new Vector3(2.6f, -1.8f, 0), "Back");
			m.Fader = Quad("Fader", gui.transform, new Vector3(0, 0, 1), 8, 6);
			m.Fader.renderer.material.color = new Color(0, 0, 0, 0);
			loader.DeviceVersion = true;
		}
		LoaderParts(loader, rig);
		loader.PrintMaterials = new Materialy[6];
		// Ornament ids are offset by 1000, so 1000, 1001 and 1005 fill slots 0, 1 and 5 of the
		// six-slot array.
		foreach (Materialy o in inv.Kategorie[1].Lista) loader.PrintMaterials[o.id - 1000] = o;
	}

	// A PushButton that pops in and out (PopupElement): a quad with its own collider and a caption.
	static GameObject Push(Component page, eButtonID id, Vector3 pos, string text)
	{
		// The quad and its box collider share the same 0.8 × 0.5 size, so the touch area matches
		// the visible button.
		GameObject go = Quad("Push_" + id, Content(page), pos, 0.8f, 0.5f);
		AddBox(go, new Vector3(0.8f, 0.5f, 0.2f));
		go.AddComponent<PushButton>().ButtonID = id;
		MakeText(go.transform, text, new Vector3(0, -0.35f, 0));
		go.AddComponent<PopupElement>();
		return go;
	}

	// A popup panel (quad) with an optional text on it.
	static GameObject Panel(Component page, string name, Vector3 pos, float w, float h, string text)
	{
		GameObject go = Quad(name, Content(page), pos, w, h);
		// A null text skips the TextMesh, leaving a bare quad.
		if (text != null) MakeText(go.transform, text, new Vector3(0, 0, -0.01f));
		go.AddComponent<PopupElement>();
		return go;
	}

	// The height ruler beside the pot.
	static Linijka Ruler()
	{
		// The ruler stands at x = 0.7, beside the pot rig at the origin.
		Linijka l = NewObject("Linijka", null, new Vector3(0.7f, 0, 0)).AddComponent<Linijka>();
		l.Cien = Quad("Cien", l.transform, Vector3.zero, 0.4f, 0.4f);
		l.LineH = NewObject("LineH", l.transform).AddComponent<LineRenderer>();
		l.LineV = NewObject("LineV", l.transform).AddComponent<LineRenderer>();
		// Tabliczka and TextPivot point to the same quad, so moving one moves the other.
		l.Tabliczka = l.TextPivot = Quad("Tabliczka", l.transform, Vector3.zero, 0.6f, 0.2f);
		l.TabliczkaRenderer = l.Tabliczka.renderer;
		l.Text = MakeText(l.Tabliczka.transform, "", new Vector3(0, 0, -0.01f), "Height");
		return l;
	}
}
