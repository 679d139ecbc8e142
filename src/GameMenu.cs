/*
 * Runs the game's menu screens from one scene-wide controller. Buttons passed to HandleButton are
 * routed by the current menu_state to a per-page handler, which calls game systems and usually
 * starts a page change with SwithTo. A page change has three steps: SwithTo blocks input, picks
 * the target page and camera behaviour, plays "Fade In" and tells the old page onWylot; onWylotEnd
 * moves the GUI camera to the target, plays "Fade Out" and unblocks input; onWlotEnd then makes
 * the target the active page and sets menu_state. Launch goes through Start and a slightly delayed
 * DelayedStart, which opens the main menu or, when a stored flag asks for it, the collection
 * without a fade.
 */
using UnityEngine;

public class GameMenu: MonoBehaviour
{
	/// <summary>
	/// Page identifiers. In this class only the selectedPage field uses this type; routing itself
	/// goes through MenuState and the MenuPage fields below.
	/// </summary>
	public enum eMenuPages {
        MainMenu,
        Modeling,
        Painting,
        Collection,
        ShopPage,
        ItemsSelector,
        AboutPage,
        Burn,
        SellPage,
        EmailBox,
        Photo,
        ComunitySendPage,
        PremiumContentPage,
        NewsPage,
        PortalWelcomePage,
        ShareWelcomePage,
		QuestsPage,
        ComunitySendSuccessPage,
        SelectLanguagePage
    };
	
	[HideInInspector]
    public eMenuPages selectedPage;
	/// <summary>
	/// Set in Awake. If a second menu wakes, it overwrites this reference and only a log line
	/// records the duplicate.
	/// </summary>
	public static GameMenu instance;
	
	/// <summary>
	/// Delay in seconds before the Invoke-deferred actions run, such as web pages, leaderboards and
	/// achievements; 0.3 by default.
	/// </summary>
	public float waitTime = 0.3f;
	
	public Material DynamicFadeMaterial1;
	public Material[] FadeMaterials;
	/// <summary>
	/// Alpha written into the "_Color" of every FadeMaterials entry on each Update through setFade.
	/// Start resets it to 0.
	/// </summary>
	public float Fade;
	
	/// <summary>
	/// menu_state chooses which handler HandleButton calls and changes only in onWlotEnd.
	/// next_menu_state is written as soon as a switch begins.
	/// </summary>
	public MenuState menu_state;
	public MenuState next_menu_state;
	/// <summary>
	/// True from the start of a switch until onWlotEnd. While it is set, Update ignores the Escape
	/// key.
	/// </summary>
	bool menu_is_being_switched;
	
	public MenuPage MainMenuPage;
	public MenuPage ModelingPage;
	public MenuPage PaintingPage;
	public MenuPage CollectionPage;
	public MenuPage ShopPage;
	public MenuPage ItemsSelector;
	public MenuPage AboutPage;
	public MenuPage BurnPage;
	public MenuPage SellPage;
	public MenuPage EmailBox;
	public MenuPage PhotoPage;
	public MenuPage ComunitySendPage;
	public MenuPage PremiumContentPage;
	public MenuPage NewsPage;
	public MenuPage PortalWelcomePage;
	public MenuPage ShareWelcomePage;
	public MenuPage QuestsPage;
	public MenuPage ComunitySendSuccessPage;
	public MenuPage SelectLanguagePage;
	
	public OrderPreview OrderPrev;
	/// <summary>
	/// Page currently shown. It receives onWylot and onWylotEnd during a switch and is replaced by
	/// TargetMenu in onWlotEnd.
	/// </summary>
	public MenuPage AktywneMenu;
	
	public CameraMoveControl CameraControl;
	
	/// <summary>
	/// Destination of the switch in progress. SwithTo or DelayedStart sets it, and onWylotEnd and
	/// onWlotEnd read it.
	/// </summary>
	MenuPage TargetMenu;
	
	public GameObject GUICameraHandler;
	
	public Camera GUICamera;
	public Camera MainCamera;
	
	public WheelControl Globus;
	
	public CollectionPage collection_page;
	public ComunityPage community_page;
	
	public LanguageFlag SelectedLanguageIndicator;
	
	/// <summary>
	/// Written only through EnterCollectionMode in this class.
	/// </summary>
	bool collection_mode;
	
	/// <summary>
	/// Set by SwithTo when a theme change is requested. It makes onWylotEnd snap the camera with
	/// WlotInstant or WylotInstant instead of keeping the animated Wlot or Wylot move.
	/// </summary>
	bool instant_camera_move;
	
	public Burn burnController;
	
	void Awake()
	{
		// A duplicate is only logged; the newer object still becomes the instance below.
		if (GameMenu.instance != null)
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one",this);
		}
		
		GameMenu.instance = this;
		this.menu_is_being_switched = false;
		this.collection_mode = false;
		this.instant_camera_move = false;
		
		// Collects every IconGlueMaster in the scene once. MoveGUICamera later turns all of them
		// off except the target page's one, so objects created after Awake are never switched.
		Object[] t_gms = FindObjectsOfType(typeof(IconGlueMaster));
		
		GlueMasters = (IconGlueMaster[]) t_gms;
	}
	
	void Start()
	{		
		// Places the GUI camera on the main menu at once. DelayedStart runs 0.02 s later and
		// performs the real first entry.
		this.MoveGUICamera(this.MainMenuPage);
		Fade = 0;
		Invoke ("DelayedStart",0.02f);
	}
	
	void DelayedStart()
	{
		// A value of 1 in "Start In Collection" opens the collection directly instead of the main
		// menu.
		if (PlayerPrefs.GetInt("Start In Collection",0) == 1)
		{
			this.menu_is_being_switched = true;		
			this.next_menu_state = this.CollectionPage.IdentyfikatorMenu;
			this.TargetMenu = this.CollectionPage;
			
			// No SwithTo is used at launch, so the target page gets onWlotStart here. The switch
			// only completes when onWlotEnd is called.
			this.TargetMenu.BroadcastMessage("onWlotStart",SendMessageOptions.DontRequireReceiver);
			
			// In this branch SwitchToCollection still sees the flag as 1, so it calls the
			// selector's onWlotStart instead of starting a second faded switch. The camera and
			// theme are set instantly.
			this.instant_camera_move = true;
			this.animation.Play("Fade Out");
			this.MoveGUICamera(this.TargetMenu);
			SwitchToCollection();
			this.CameraControl.WlotInstant();
			ThemeControl.instance.PodmienDzbanek();
			ThemeControl.instance.ManualInit(Themes.Kolekcja);
		}
		else 
		{
			this.menu_is_being_switched = true;		
			this.next_menu_state = this.MainMenuPage.IdentyfikatorMenu;
			this.TargetMenu = this.MainMenuPage;
			
			this.TargetMenu.BroadcastMessage("onWlotStart",SendMessageOptions.DontRequireReceiver);
			
			this.animation.Play("Fade Out");
			this.MoveGUICamera(this.TargetMenu);
		}
		// The flag is cleared after both branches, so the next launch opens the main menu unless
		// something sets it again.
		PlayerPrefs.SetInt("Start In Collection",0);
	}
	
	void OnEnable()
	{
		// These are static events, so the matching removal in OnDisable stops a disabled or
		// destroyed menu from still being called.
		FacebookManager.sessionOpenedEvent += OnFBSessionOpenedEvent;
		FacebookManager.loginFailedEvent += OnFBloginFailedEvent;
		
		// Success and error both go to OnComunitySendEvent, so either result opens
		// ComunitySendSuccessPage.
		onComunitySendSuccess += OnComunitySendEvent;
		onComunitySendError += OnComunitySendEvent;
	}
	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= OnFBSessionOpenedEvent;
		FacebookManager.loginFailedEvent -= OnFBloginFailedEvent;
		
		onComunitySendSuccess -= OnComunitySendEvent;
		onComunitySendError -= OnComunitySendEvent;
	}
		
	void Update()
	{
		// Fade is reapplied every frame, so a change to the field shows on the next Update.
		setFade( this.Fade );
		if (this.menu_state == MenuState.Collection)
		{
			// The collection page gets a per-frame "ActiveUpdate" only while the collection is the
			// committed state.
			this.CollectionPage.SendMessage("ActiveUpdate",SendMessageOptions.DontRequireReceiver);
		}
		
		// Escape is turned into a UstawMnie button press. The handlers test Input.GetKeyUp(Escape)
		// again, which is still true in this frame. For example, Escape on the Shop page reaches
		// HandleShop, which takes its back-to-main-menu branch.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!menu_is_being_switched) HandleButton(Buttons.UstawMnie);
		}
	}
	
	public void HandleButton(Buttons button_id)
	{
		// block_input is true from SwithTo until onWylotEnd, so presses during a fade-out are
		// dropped entirely, including the tutorial report.
		if (block_input) return;
		if (SuperTutorial.instance)
		{
			SuperTutorial.instance.ReportButton(button_id);
		}
		// The dispatch uses the committed menu_state. Between onWylotEnd and onWlotEnd, presses
		// still reach the previous page's handler. States without a case are ignored.
		switch(this.menu_state)
		{
		case MenuState.MainMenu:
			HandleMainMenu(button_id);
			break;
		case MenuState.Shop:
			HandleShop(button_id);
			break;
		case MenuState.Collection:
			HandleCollection(button_id);
			break;
		case MenuState.About:
			HandleAbout(button_id);
			break;
		case MenuState.Modeling:
			HandleModeling(button_id);
			break;
		case MenuState.Painting:
			HandlePainting(button_id);
			break;
		case MenuState.ItemsSelector:
			HandleItemsSelector(button_id);
			break;
		case MenuState.Burn:
			HandleBurning(button_id);
			break;
		case MenuState.Auction:
			HandleAuction(button_id);
			break;
		case MenuState.OrderPreview:
			HandleOrderPreview(button_id);
			break;
		case MenuState.EmailBox:
			HandleEmailBox(button_id);
			break;
		case MenuState.PhotoPage:
			HandlePhotoPage(button_id);
			break;
		case MenuState.PotteryPageSend:
			HandlePotteryPageSend(button_id);
			break;
		case MenuState.PremiumContent:
			HandlePremiumContentPage(button_id);
			break;
		case MenuState.News:
			HandleNewsPage(button_id);
			break;
		case MenuState.PortalWelcome:
			HandlePortalWelcomePage(button_id);
			break;
		case MenuState.ShareWelcome:
			HandleShareWelcomePage(button_id);
			break;
		case MenuState.Quests:
			HandleQuestsPage(button_id);
			break;
		case MenuState.PotteryPageSendSuccess:
			HandlePotteryPageSendSuccess(button_id);
			break;
		case MenuState.SelectLanguage:
			HandleSelectLanguage(button_id);
			break;
		}
	}
	
	public void HandleQuestsPage(Buttons button_id)
	{
		// The early returns keep one press from also matching the later branches.
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(MainMenuPage,Themes.NIC,false);
			return;
		}
		
		if (button_id == Buttons.YourCollection)
		{
			// Clearing the flag first makes SwitchToCollection run its normal faded SwithTo path.
			PlayerPrefs.SetInt("Start In Collection",0);
			SwitchToCollection();
			return;
		}
		
		if (button_id == Buttons.AcceptQuest)
		{
			print("Buttons.AcceptQuest");
			QuestsClient.singleton.AcceptQuest();
			SwithTo(MainMenuPage,Themes.NIC,false);
		}
	}
	
	public void HandlePotteryPageSendSuccess(Buttons button_id)
	{
		if (button_id == Buttons.PotteryPageHotPot)
		{
			// Appends Time.time to the address, so each opening builds a different URL.
			EtceteraBinding.showWebPage("http://www.wheelgallery.example/gallery/filter/by/date-desc?dummy=" + Time.time.ToString(),true);
			SwitchToCollection();
		}
		
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwitchToCollection();
		}
	}
	
	public void HandlePortalWelcomePage(Buttons button_id)
	{
		// Both branches can run in one press, but each ends in the same SwithTo to the main menu.
		if (button_id == Buttons.PottryPage)
		{
			PottryPageAction();
			SwithTo(MainMenuPage,Themes.NIC,false);
		}
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(MainMenuPage,Themes.NIC,false);
		}
	}
	
	public void HandleShareWelcomePage (Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwitchToCollection();
		}
		if (button_id == Buttons.Facebook)
		{
			// Login runs asynchronously. The activity view stays up until OnFBSessionOpenedEvent
			// or OnFBloginFailedEvent hides it.
			FacebookLorlaRix.Login();			
			EtceteraBinding.showActivityView();
		}
	}
	
	public void HandleNewsPage(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(MainMenuPage,Themes.NIC,false);
		}
	}
	
	void HandleMainMenu(Buttons button_id)
	{
		// On the main menu, Escape quits the application.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		if (button_id == Buttons.Create)
		{
		    // A new pot can only be started while the saved count is below MaxDzbaneksNo;
		    // otherwise Create does nothing.
		    if (SaveGame.instance.getSavedDzbaneksNo() < SaveGame.instance.MaxDzbaneksNo)
            {
    			OrderPrev.UpdatePhoto();
    			OrderPrev.ActivateOrder();
    			// Create state 0 is promoted to 1 before the checks below. A fresh start therefore
    			// goes to modeling, while state 2 resumes at painting.
    			if (SaveGame.getCreateState() == 0) SaveGame.setCreateState(1);
    			
    			if (SaveGame.getCreateState() == 1) 
    			{
    				this.SwithTo(this.ModelingPage, Themes.NIC, false);
    				Picker.instance.ActivateMode(ToolMode.Gniecenie);
    			}
    			if (SaveGame.getCreateState() == 2)
    			{
    				this.SwithTo(this.PaintingPage, Themes.NIC, false);
    				Picker.instance.ActivateMode(ToolMode.Malowanie);
    			}
			}
		}
		if (button_id == Buttons.Shop)
		{
			OrderPrev.UpdatePhoto();
			OrderPrev.ActivateOrder();
			this.SwithTo(this.ShopPage, Themes.NIC, false);
			this.ShopPage.BroadcastMessage("OpenShop",SendMessageOptions.DontRequireReceiver);
		}
		
		if (button_id == Buttons.YourCollection)
		{
			if (GameCenterObject.instance)
			{
				GameCenterObject.instance.checkInternet();
			}
			SwitchToCollection();			
		}
		
		if (button_id == Buttons.EmailBox)
		{
			// The mailbox button opens the quests page instead of the email box when isQuestActive
			// reports true.
			if (isQuestActive())
			{
				QuestsPage.BroadcastMessage("OpenNormal",SendMessageOptions.DontRequireReceiver);
				SwithTo(QuestsPage,Themes.NIC,false);
			}
			else
			{
				EmailBox.BroadcastMessage("OpenNormal",SendMessageOptions.DontRequireReceiver);
				SwithTo(EmailBox,Themes.NIC,false);	
			}
		}
		
		if (button_id == Buttons.About)
		{
			SwithTo(AboutPage,Themes.NIC,false);
			// Demo mode turned on here is turned off by SwithTo when leaving About for the main
			// menu.
			Picker.instance.EnableDemoMode(true);
		}
		
		if (button_id == Buttons.PottryPage)
		{
			// The first use shows the welcome page and stores the flag. Later uses open the web
			// page after waitTime.
			if (PlayerPrefs.GetInt("PortalWelcome",0) == 0)
			{
				PlayerPrefs.SetInt("PortalWelcome",1); 
				SwithTo(PortalWelcomePage,Themes.NIC,false);
			}
			else
			{
				Invoke("PottryPageAction",waitTime);
			}
		}
		if (button_id == Buttons.BuyFull)
		{
			PlayerPrefs.SetInt("PageUsed",1);
			if (SaveGame.instance.ChinaVersion)
			{
				PlayerPrefs.SetInt("ChinskaPelnaWersja",1);
				Application.LoadLevel("Pottery");
			}
			
			Application.OpenURL("http://itunes.apple.com/us/app/YOUR_APP/idYOUR_APP_ID?mt=8");
			
		}
		
		if (button_id == Buttons.PremiumContent)
		{
			// With nothing left to buy, the press is ignored and the premium page is not opened.
			if (IAPStore.singleton.itemsLeftToBuy() == 0)
			{				
				return;
			}
			PremiumContentPage.SendMessage("CreateItems",SendMessageOptions.DontRequireReceiver);
			SwithTo(PremiumContentPage,Themes.NIC,false);
		}
		
		if (button_id == Buttons.QuitGame)
		{
			Application.Quit();
		}
		
		if (button_id == Buttons.GameCenter)
		{
			// Leaderboards and achievements are not shown in Demo builds, and both are deferred by
			// waitTime.
			if (!SaveGame.instance.Demo)
			{
				Invoke("ShowLeaderBoards",waitTime);
			}
		}
		
		if (button_id == Buttons.GameCenter_Achievements)
		{
			if (!SaveGame.instance.Demo)
			{
				Invoke("ShowAchievements",waitTime);
			}
		}
		
		if (button_id == Buttons.News)
		{
			News.instance.newsRed();
			SwithTo(NewsPage,Themes.NIC,false);
		}
	}
	
	public void ShowLeaderBoards()
	{
		if (GameCenterObject.instance)
		{
			GameCenterObject.instance.ShowLeaderBoards();
		}
	}
	
	public void ShowAchievements()
	{
		if (GameCenterObject.instance)
		{
			GameCenterObject.instance.ShowAchievements();
		}
	}
	
	/// <summary>
	/// Only stores the flag; nothing else in this class reads it.
	/// </summary>
	public void EnterCollectionMode(bool mode)
	{
		collection_mode = mode;
	}
	
	void PottryPageAction()
	{
		PlayerPrefs.SetInt("PageUsed",1);
		EtceteraBinding.showWebPage("http://www.wheelgallery.example",true);
	}
	
	void HandleShop(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			this.OrderPrev.DeactivateOrder();
			this.SwithTo(this.MainMenuPage, Themes.NIC, false);
			this.ShopPage.BroadcastMessage("CloseShop",SendMessageOptions.DontRequireReceiver);
		}
		if (button_id == Buttons.Buy)
		{
			Inventory.instance.BuySelectedItem();
		}
	}
	
	void HandleCollection(Buttons button_id)
	{
		// While a community login is in progress or OrderPreview is sending, the collection
		// ignores every button, Escape included.
		if (collection_page.comunity_login) return;
		
		if (OrderPreview.instance.sending)
		{
			return;
		}
		
		if (button_id == Buttons.PrintShop)
		{
			OrderPrev.DeactivateOrder();
			this.SwithTo(this.PhotoPage, Themes.Photo, false);
			PlayerPrefs.SetInt("Printer Mode",1);
			// Copies the saved string stored under "Dzban" plus the selected item's saveID into
			// "PrintShopPot" for the photo page.
			PlayerPrefs.SetString("PrintShopPot", PlayerPrefs.GetString("Dzban" + Inventory.instance.getCollectionItem().saveID));
		}
		if (button_id == Buttons.Comunity)
		{
			OrderPrev.DeactivateOrder();
			
			// Without a valid session the share welcome page asks for login. With one, the
			// opened-session handler runs directly, the same path the login event takes.
			if (FacebookLorlaRix.isSessionValid() == false)
			{
				SwithTo(ShareWelcomePage,Themes.NIC,false);
			}
			else
			{
				OnFBSessionOpenedEvent();
			}		
		}
		if (button_id == Buttons.Gallery)
        {
			OrderPrev.DeactivateOrder();
			PlayerPrefs.SetInt("Gallery Mode",1);
			SwithTo(PhotoPage,Themes.Photo,false);
        }
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(MainMenuPage,Themes.Gniecenie,true);
			// Going back to the main menu schedules load ID -1, resets PaintedDzbaneksNo to 1 and
			// changes the theme with swapping.
			SaveGame.instance.SheduleLoadCollectionDzban(-1);
			OrderPrev.DeactivateOrder();
			SaveGame.PaintedDzbaneksNo = 1;
		}
		
		if ( button_id == Buttons.Auction )
		{
			Sounds.instance.Sell.Play();
			SwithTo(this.SellPage,Themes.Aukcja,false);
			this.SellPage.BroadcastMessage("EnterAuction",false,SendMessageOptions.DontRequireReceiver);
			OrderPrev.DeactivateOrder();
		}
		
		if (button_id == Buttons.SellOrdered)
		{
			OrderPrev.SendOrder();
			
		}
		if (button_id == Buttons.DestroyPot)
		{			
			MenuSelector m_select = (MenuSelector)this.CollectionPage.GetComponentInChildren(typeof(MenuSelector));
			
			// The save is deleted first, so the counts below already exclude the destroyed pot.
			SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
			
			// When pots remain, the selector entry is removed and the last collection ID is
			// selected, scheduled for load and swapped onto the wheel. When none remain, the
			// collection is left for the main menu.
			if (SaveGame.instance.getSavedDzbaneksNo() > 0)
				m_select.getSelection().DeleteItem();
			
			if (SaveGame.instance.getSavedDzbaneksNo() > 0)
			{				
				m_select.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
				SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
				PotterWheel.instance.PodmienDzbanekKolekcja();
			}
			
			if (SaveGame.instance.getSavedDzbaneksNo() == 0)
			{
				this.SwithTo(GameMenu.instance.MainMenuPage,Themes.Gniecenie,true);
			}
		}
	}	
	
	/// <summary>
	/// Runs on the session-opened event and also directly from HandleCollection. The send page
	/// opens only when the session is valid and allowed.
	/// </summary>
	void OnFBSessionOpenedEvent()
	{
		print ("------------------- OnFBSessionOpenedEvent " );
		FacebookLorlaRix.getUserInfo();
		EtceteraBinding.hideActivityView();
		if (FacebookLorlaRix.isAllowed() && FacebookLorlaRix.isSessionValid())
			OpenComunitySendPage();
	} 
	
	void OnFBloginFailedEvent (Prime31.P31Error error)
	{
		print ("---------------------- OnFBloginFailedEvent = " + error);
		string[] buttons = { "Close" };
		// Only reports the failure and hides the activity view; the current page stays as it is.
		EtceteraBinding.showAlertWithTitleMessageAndButtons( "Let's Create Pottery", "Failed to Login. Please contact support@studio-site.example", buttons );
		EtceteraBinding.hideActivityView();
	}
    
    void OnComunitySendEvent()
    {
        SwithTo(ComunitySendSuccessPage,Themes.NIC,false);
    }
	
	public void OpenComunitySendPage()
	{
		MenuSelector m_select = (MenuSelector)this.CollectionPage.GetComponentInChildren(typeof(MenuSelector));
		// The upload name is "Dzban" plus the selected ID. It is stored in PlayerPrefs and then
		// passed to the send page with OpenNormal.
		PlayerPrefs.SetString("UploadWallPhotoName","Dzban"+m_select.getSelectionID());
		
		SwithTo(ComunitySendPage,Themes.NIC,false);
		instance.ComunitySendPage.SendMessage("OpenNormal",PlayerPrefs.GetString("UploadWallPhotoName"),SendMessageOptions.DontRequireReceiver);
		FlurryAnalytics.logEvent("Inicjacja wysylania do portalu",false);
		OrderPrev.DeactivateOrder();
		// Each opening of the send page counts as one publication. Outside Demo the new total is
		// submitted as a highscore.
		SaveGame.PublishedDzbaneksNo++;
		if (!SaveGame.instance.Demo)
		{
			GameCenterObject.instance.SubmitHighscore("id.lcp.SharedTotal",SaveGame.PublishedDzbaneksNo);
			GameCenterObject.instance.SubmitAchievement("LCP_S03");
		}
	}
	
	void HandleModeling(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			// Saving comes before the tool mode is reset to None on leaving.
			Picker.instance.Save();
			SwithTo(MainMenuPage,Themes.NIC,false);
			Picker.instance.ActivateMode(ToolMode.None);
			ModelingPage.BroadcastMessage("HidePhoto",SendMessageOptions.DontRequireReceiver);
			OrderPrev.DeactivateOrder();
		}
		if (button_id == Buttons.Reset)
		{
			Picker.instance.Reset(false);
		}
		if (button_id == Buttons.Burn)
		{
			// Burning changes theme through ThemeControl before SwithTo with NIC, so this switch
			// uses the animated camera move, not an instant one.
			MainmenuPage.allowAskForReview = true;
			ThemeControl.instance.SwithTheme(Themes.Wypalanie,false);
			SwithTo(BurnPage,Themes.NIC,false);
			Picker.instance.ActivateMode(ToolMode.Wypalanie);
			Picker.instance.LosujBumpa();
			BurnPage.BroadcastMessage("StartBurning",SendMessageOptions.DontRequireReceiver);
			OrderPrev.DeactivateOrder();
		}
		if (button_id == Buttons.GlinkaSelector)
		{
			SwithTo(ItemsSelector,Themes.NIC,false);
			BrushSelectorPage t_bc = (BrushSelectorPage) ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			Inventory.instance.SetSelectors(t_bc.CategorySelector,t_bc.BrushSelector);
			Inventory.instance.FillGlinkiSelector();
			// Preselects the saved glinka_id in the selector. The Material mode set below makes
			// HandleItemsSelector send any later press back to ModelingPage.
			t_bc.BrushSelector.ManualItemSelect(Picker.instance.getSave().glinka_id);
			Picker.instance.malowanie_mode = MalowanieMode.Material;
		}
	}
	
	void HandlePainting(Buttons button_id)
	{
		
		if (button_id == Buttons.Ready)
		{
			// Ready finishes the pot through DzbanekIsReady and goes to the photo page.
			this.DzbanekIsReady();
		}
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			Picker.instance.Save();
			SwithTo(MainMenuPage,Themes.NIC,false);
			Picker.instance.ActivateMode(ToolMode.None);
			OrderPrev.DeactivateOrder();
		}
		if (button_id == Buttons.Reset)
		{
			Picker.instance.Reset(false);
		}
		// Each selector button sets up the same BrushSelectorPage and fills it differently.
		// malowanie_mode records which list is shown, so HandleItemsSelector knows where to
		// return.
		if (button_id == Buttons.BrushesSelector)
		{
			SwithTo(ItemsSelector,Themes.NIC,false);
			BrushSelectorPage t_bc = (BrushSelectorPage) ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			Inventory.instance.SetSelectors(t_bc.CategorySelector,t_bc.BrushSelector);
			Inventory.instance.PaintingFillCategorySelector();
			Inventory.instance.FillWzorkiSelector();
			Picker.instance.malowanie_mode = MalowanieMode.Wzorki;
		}
		if (button_id == Buttons.ColorsSelector)
		{
			SwithTo(ItemsSelector,Themes.NIC,false);
			BrushSelectorPage t_bc = (BrushSelectorPage) ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			Inventory.instance.SetSelectors(t_bc.CategorySelector,t_bc.BrushSelector);
			Inventory.instance.FillColorsSelector();
			Picker.instance.malowanie_mode = MalowanieMode.Farby;
		}		
		if (button_id == Buttons.OrnametSelector)
		{
			SwithTo(ItemsSelector,Themes.NIC,false);
			BrushSelectorPage t_bc = (BrushSelectorPage) ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			Inventory.instance.SetSelectors(t_bc.CategorySelector,t_bc.BrushSelector);
			Inventory.instance.FillOrnamentsSelector();
			Picker.instance.malowanie_mode = MalowanieMode.Uszy;
			t_bc.BrushSelector.ManualItemSelect(Picker.instance.getSave().ornament_id);
		}
	}
	
	public void HandleAuction(Buttons button_id)
	{
		if (button_id == Buttons.SellDone)
		{
			Sounds.instance.Sold.Play();
			Sell t_sell = (Sell) SellPage.GetComponent(typeof(Sell));
			// Stops the audio on the sold text after playing the Sold sound.
			AudioSource t_audio = (AudioSource) t_sell.SoldText.GetComponent(typeof(AudioSource));
			
			t_audio.Stop();
				
			// With no saved pots left, the game returns to the main menu. Otherwise the collection
			// list is refilled and the scheduled pot is selected before switching.
			if (SaveGame.instance.getSavedDzbaneksNo() == 0)
			{
				SwithTo(MainMenuPage,Themes.Gniecenie,true);
			}
			else
			{
				MenuSelector m_select = (MenuSelector)this.CollectionPage.GetComponentInChildren(typeof(MenuSelector));
				
				SaveGame.instance.FillCollectionSelector(m_select);
				
				m_select.manualSelectCollectionItem(SaveGame.instance.getSheduledDzban());
				
				SwithTo(CollectionPage,Themes.Kolekcja,true);
			}
		}
	}
	
	void HandleItemsSelector(Buttons button_id)
	{
		
		// In Wzorki, Farby and Uszy modes only Create returns to painting and clears the mode. In
		// any other mode every button returns to modeling.
		if ((Picker.instance.malowanie_mode == MalowanieMode.Wzorki)||
			(Picker.instance.malowanie_mode == MalowanieMode.Farby)||
			(Picker.instance.malowanie_mode == MalowanieMode.Uszy))
		{
			if (button_id == Buttons.Create)
			{
				SwithTo(PaintingPage,Themes.NIC,false);
				Picker.instance.malowanie_mode = MalowanieMode.None;
			}
		}
		else
		{
			SwithTo(ModelingPage,Themes.NIC,false);
		}
		// Undo is honoured only for Wzorki and Farby; the mode is read after the branch above may
		// have changed it.
		if (button_id == Buttons.Undo)
		{
			
			if (Picker.instance.malowanie_mode == MalowanieMode.Wzorki)
			{
				Picker.instance.UndoWzorek();
			}
			if (Picker.instance.malowanie_mode == MalowanieMode.Farby)
			{
				Picker.instance.UndoFarbe();
			}
		}
	}
	
	void HandleSelectLanguage(Buttons button_id)
	{
		// Back and every language button return to the About page. A language button first passes
		// its SystemLanguage to TextManager.SelectLanguage.
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonEN)
		{
			TextManager.SelectLanguage(SystemLanguage.English);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonFR)
		{
			TextManager.SelectLanguage(SystemLanguage.French);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonIT)
		{
			TextManager.SelectLanguage(SystemLanguage.Italian);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonPL)
		{
			TextManager.SelectLanguage(SystemLanguage.Polish);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonDE)
		{
			TextManager.SelectLanguage(SystemLanguage.German);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonCN)
		{
			TextManager.SelectLanguage(SystemLanguage.Chinese);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonJP)
		{
			TextManager.SelectLanguage(SystemLanguage.Japanese);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonES)
		{
			TextManager.SelectLanguage(SystemLanguage.Spanish);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonRU)
		{
			TextManager.SelectLanguage(SystemLanguage.Russian);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonKR)
		{
			TextManager.SelectLanguage(SystemLanguage.Korean);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonPT)
		{
			TextManager.SelectLanguage(SystemLanguage.Portuguese);
			SwithTo(AboutPage,Themes.NIC,false);
		}
		if (button_id == Buttons.LanguageButtonAR)
		{
			TextManager.SelectLanguage(SystemLanguage.Arabic);
			SwithTo(AboutPage,Themes.NIC,false);
		}
	}
	
	void HandleAbout(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(MainMenuPage,Themes.NIC,false);
		}
		
		if (button_id == Buttons.OnlineHelp)
		{
			Invoke("OnlineHelpAction",waitTime);
			
		}
		if (button_id == Buttons.MoreGames)
		{
			Invoke("MoreGamesAction",waitTime);
		}
		if (button_id == Buttons.RestoreTransactions)
		{
			IAPStore.singleton.restoreCompletedTransactions();
		}
		if (button_id == Buttons.MuteSound)
		{
			// Toggles between 0 and 1: 1 becomes 0 and 0 becomes 1.
			SaveGame.SoundONOFF = 1 - SaveGame.SoundONOFF;
		}
		if (button_id == Buttons.AdresWWW)
		{
			EtceteraBinding.showWebPage("http://www.studio-site.example",true);
		}
		if (button_id == Buttons.LanguageMenuButton)
		{
			SwithTo(SelectLanguagePage,Themes.NIC,false);
		}
	}
	
	void OnlineHelpAction()
	{
		EtceteraBinding.showWebPage("http://www.studio-site.example/Pottery/onlinehelp/",true);
	}
	
	void MoreGamesAction()
	{
		// The Demo flag picks one of two pages. The achievement below is sent only outside Demo.
		if (SaveGame.instance.Demo)
		{
			EtceteraBinding.showWebPage("http://www.studio-site.example/redirect/id_Pottery_iPhone_lite_more.html",true);
		}
		else
		{
			EtceteraBinding.showWebPage("http://www.studio-site.example/redirect/id_Pottery_iPhone_more.html",true);
		}
		
		if (!SaveGame.instance.Demo)
		{
			GameCenterObject.instance.SubmitAchievement("LCP_S02");
		}
	}
	
	public void HandleBurning(Buttons button_id)
	{
		if (button_id == Buttons.BurnDone)
		{	
			FlurryAnalytics.logEvent("Dzbanek wypalony",false);
			
			// Painting is offered only if at least one paint, pattern or ornament count is
			// nonzero. With all three at 0, the pot skips painting and goes straight to
			// DzbanekIsReady and the photo page.
			if ( (SaveGame.FarbyNo != 0)||(SaveGame.WzorkiNo != 0)||(SaveGame.OrnamentsNo != 0) )
			{
				this.SwithTo(this.PaintingPage,Themes.Malowanie,false);
				// Create state 2 makes a later Create from the main menu, or Back on the order
				// preview, return to painting.
				SaveGame.setCreateState(2);
				Picker.instance.ActivateMode(ToolMode.Malowanie);
				OrderPreview.instance.UpdatePodobienswo();
				OrderPrev.ActivateOrder();
			}
			else
			{
				DzbanekIsReady();
			}
		}
	}
	
	public void HandleOrderPreview(Buttons button_id)
	{
		if (button_id == Buttons.Back)
		{
			// Back follows the create state: 1 returns to modeling, 2 returns to painting, and any
			// other value does nothing.
			if (SaveGame.getCreateState() == 1)
			{
				this.SwithTo(this.ModelingPage, Themes.NIC, false);
			}
			if (SaveGame.getCreateState() == 2)
			{
				this.SwithTo(this.PaintingPage, Themes.NIC, false);
			}
		}
	}
	
	public void HandleEmailBox(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			this.SwithTo(this.MainMenuPage,Themes.NIC,false);
			// Returning here keeps a back press from also being tested against the mail buttons.
			return;
		}
		
		if (button_id == Buttons.NextMail)
		{
			this.EmailBox.BroadcastMessage("NextMail",SendMessageOptions.DontRequireReceiver);
		}
		
		if (button_id == Buttons.PrevMail)
		{
			this.EmailBox.BroadcastMessage("PrevMail",SendMessageOptions.DontRequireReceiver);
		}
		
		if (button_id == Buttons.Yes)
		{
			this.EmailBox.BroadcastMessage("SendOrder",SendMessageOptions.DontRequireReceiver);
		}
		
		if (button_id == Buttons.No)
		{
			this.SwitchToCollection();	
			this.CameraControl.Wlot();
		}
	}
	
	public void HandlePotteryPageSend(Buttons button_id)
	{
		if (button_id == Buttons.Yes)
		{
			this.ComunitySendPage.SendMessage("SendToComunity",SendMessageOptions.DontRequireReceiver);
		}
		
		if (button_id == Buttons.No)
		{
			this.SwitchToCollection();	
		}
		if (button_id == Buttons.Logout)
		{
			FacebookLorlaRix.Logout();	

			this.SwitchToCollection();	
		}
		// Escape is tested on its own, so it leaves for the collection whatever button_id was
		// passed.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			this.SwitchToCollection();	
		}
	}
	
	void HandlePhotoPage(Buttons button_id)
	{
	}
	
	public void HandlePremiumContentPage(Buttons button_id)
	{
		if ((button_id == Buttons.MainMenu)||(Input.GetKeyUp(KeyCode.Escape)))
		{
			SwithTo(this.MainMenuPage,Themes.NIC,false);
		}
		
		if (button_id == Buttons.Buy)
		{
			this.PremiumContentPage.GetComponent<PremiumContentPage>().BuyItem();
		}
		
	}
	
	public void DzbanekIsReady()
	{
		// Achievements are sent only outside Demo and when GameCenterObject exists. The page
		// switch below happens either way.
		if (Picker.instance.isWholeBlack())
		{
			if (!SaveGame.instance.Demo && GameCenterObject.instance)
			{
				GameCenterObject.instance.SubmitAchievement("LCP_S05");	
			}
		}
		
		if (Picker.instance.used3DifferentColors)
		{
			if (!SaveGame.instance.Demo && GameCenterObject.instance)
			{
				GameCenterObject.instance.SubmitAchievement("LCP_E03");
			}
		}
		
		SwithTo(PhotoPage,Themes.Photo,false);
		Picker.instance.ActivateMode(ToolMode.None);
		OrderPrev.DeactivateOrder();
	}
	
	/// <summary>
	/// Opens the collection only when at least one pot is saved; otherwise it goes to the main
	/// menu.
	/// </summary>
	public void SwitchToCollection()
	{
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			OrderPrev.UpdatePhoto();
	
			EnterCollectionMode(true);
	
			// The normal burn effects are hidden before the collection is shown.
			burnController.NormalFX.SetActiveRecursively(false);
			
			MenuSelector m_select = (MenuSelector)this.CollectionPage.GetComponentInChildren(typeof(MenuSelector));
			SaveGame.instance.FillCollectionSelector(m_select);
			// Selects the last edited save, schedules it for loading and gives the selector to
			// OrderPreview, so the preview and the loaded pot follow the same item.
			m_select.manualSelectCollectionItem(SaveGame.getLastEditedSaveID());
			
			SaveGame.instance.SheduleLoadCollectionDzban(m_select.getSelectionID());
			OrderPreview.instance.SetCollectionSelector(m_select);
			// Under the "Start In Collection" flag, DelayedStart has already moved the camera.
			// Only the selector's onWlotStart runs, with no new switch.
			if (PlayerPrefs.GetInt("Start In Collection",0) != 1)
			{
				SwithTo(this.CollectionPage,Themes.Kolekcja,true);
			}
			else 
			{
				m_select.onWlotStart();
			}
		}
		else
		{
			SwithTo(this.MainMenuPage,Themes.Gniecenie,true);
		}
	}
	
	public void SwithTo(MenuPage next_menu, Themes next_theme, bool podmien)
	{
		// Input stays blocked until onWylotEnd. WlatujacyButton is toggled at the start of every
		// switch.
		block_input = true;
		WlatujacyButton.onToggle();
		
		next_menu.BroadcastMessage("resetSliderPos",SendMessageOptions.DontRequireReceiver);
		
		menu_is_being_switched = true;
		next_menu_state = next_menu.IdentyfikatorMenu;
		
		// Leaving About for the main menu turns off the demo mode that HandleMainMenu enabled on
		// entering About.
		if ( ( this.AktywneMenu == this.AboutPage )&&( next_menu == this.MainMenuPage ) )
		{
			Picker.instance.EnableDemoMode(false);
		}
		
		// Any theme other than NIC switches the theme now and asks for an instant camera move in
		// onWylotEnd. With NIC, the animated Wlot or Wylot starts now, chosen by the target's
		// DzbanekCentrum.
		if (next_theme != Themes.NIC)
		{
			instant_camera_move = true;
			ThemeControl.instance.SwithTheme(next_theme, podmien);
		}
		else
		{
			instant_camera_move = false;
			if (next_menu.DzbanekCentrum)
			{
				this.CameraControl.Wlot();
			}
			else 
			{
				this.CameraControl.Wylot();
			}
		}
            
        // The Globus wheel is active only on the main menu, collection and painting pages.
        if ((next_menu == this.MainMenuPage) ||
			(next_menu == this.CollectionPage) ||
			(next_menu == this.PaintingPage))
		{
			this.Globus.gameObject.SetActiveRecursively(true);
		}
		else
		{
			this.Globus.gameObject.SetActiveRecursively(false);
		}
		
		this.TargetMenu = next_menu;
		
		animation.Stop();
		// Stop before Play restarts "Fade In" even if another fade was running.
		animation.Play("Fade In");
		
		// The old page is told it is leaving. The switch continues only when onWylotEnd is called.
		this.AktywneMenu.BroadcastMessage("onWylot",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Second step of a switch. The GUI camera jumps to the target while "Fade Out" plays, then the
	/// old page gets onWylotEnd and the new page onWlotStart.
	/// </summary>
	public void onWylotEnd()
	{
		animation.Stop();
		animation.Play("Fade Out");
		this.MoveGUICamera(this.TargetMenu);
		
		this.AktywneMenu.BroadcastMessage("onWylotEnd",SendMessageOptions.DontRequireReceiver);
		this.TargetMenu.BroadcastMessage("onWlotStart",SendMessageOptions.DontRequireReceiver);
		if (instant_camera_move)
		{
			if (this.TargetMenu.DzbanekCentrum)
			{
				this.CameraControl.WlotInstant();
			}
			else 
			{
				this.CameraControl.WylotInstant();
			}
		}
		// Input resumes here, before onWlotEnd commits menu_state.
		block_input = false;
	}
	
	/// <summary>
	/// Last step of a switch. It commits the target as the active page and state, and lets Escape
	/// through again.
	/// </summary>
	public void onWlotEnd()
	{
		this.AktywneMenu = this.TargetMenu;
		this.menu_is_being_switched = false;
		this.menu_state = this.AktywneMenu.IdentyfikatorMenu;
		this.AktywneMenu.BroadcastMessage("onWlotEnd",SendMessageOptions.DontRequireReceiver);
	}
	
	public void setFade(float fade)
	{
		Color fade_color;
		
		// Changes only the alpha of each material's "_Color" and keeps its RGB. An empty array
		// does nothing.
		for(int i = 0; i != this.FadeMaterials.Length; i++)
		{
			fade_color = this.FadeMaterials[i].GetColor("_Color");
			fade_color.a = fade;
			this.FadeMaterials[i].SetColor("_Color",fade_color);
		}
	}
	IconGlueMaster[] GlueMasters;
	public void MoveGUICamera(MenuPage target)
	{
		// Outside play mode the loop is skipped, so GlueMasters, which is filled only in Awake, is
		// not touched.
		if (Application.isPlaying)
		{
			for(int i=0;i!=GlueMasters.Length;i++)
			{
				GlueMasters[i].UpdateMe = false;
			}
		}
		
		// Only the target page's IconGlueMaster is left updating. A page without one leaves them
		// all off.
		IconGlueMaster IGM = target.GetComponent<IconGlueMaster>();
		
		if (IGM != null)
		{
			IGM.UpdateMe = true;
		}
			
		Vector3 gui_cam_pos = this.GUICameraHandler.transform.position;
		
		// Copies only x and y from the target and keeps the handler's depth. For example, a target
		// at (40,-10,0) and a handler at (0,0,-5) give (40,-10,-5).
		gui_cam_pos.x = target.transform.position.x;
		gui_cam_pos.y = target.transform.position.y;
        
        this.GUICameraHandler.transform.position = gui_cam_pos;
	}
	
	public bool isQuestActive()
	{
		// When this product is bought, quests depend only on the "UnlockQuests" flag. Otherwise
		// they open once the mail has been read up to the next-to-last message.
		if (IAPStore.singleton.isProductBought("pl.lorlarix.pottery.polish"))
		{
			if (PlayerPrefs.GetInt("UnlockQuests",0) == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			// With 5 mails the threshold is 4: ReadedMail 4 gives true and 3 gives false.
			if (SaveGame.ReadedMail >= Inventory.instance.mailbox.getMailsNo()-1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	/// <summary>
	/// Set by SwithTo and cleared by onWylotEnd; HandleButton drops every press while it is true.
	/// </summary>
	bool block_input = false;
	
	/// <summary>
	/// Static events; OnEnable subscribes OnComunitySendEvent to both of them.
	/// </summary>
	public static System.Action onComunitySendSuccess;
	public static System.Action onComunitySendError;
}
