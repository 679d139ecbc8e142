/*
 * Drives the main menu's buttons from saved game state. Start caches the two FastGUITextureC
 * components it pulses and caps the demo collection. Update pulses the mail and collection icons
 * every frame. Every sixth frame it also shows or hides buttons by mail progress, collection size,
 * getKapucha(), reachability and Game Center readiness. onWlotStart makes that check run on the
 * next frame and refreshes quest and store state. onWlotEnd advances mail progress when its
 * conditions hold, recomputes the pulse flags and may ask for a review.
 */
using UnityEngine;

public class MainmenuPage : MonoBehaviour {
    
	public GameObject CreateButton;
	public GameObject PageButton;
	public GameObject CollectionButton;
	public GameObject NewMail;
	public GameObject ShopButton;
	public GameObject PremiumContentButton;
	public GameObject GameCenterButton;
	public GameObject GameCenterAchievementsButton;
	public GameObject NewsButton;
	public GameObject AboutButton;
	public GameObject Buyfullversion;
	public int UnlockingPremiumContentQuest;
	public GameObject CollectionFullAlert;
	
	public GameObject CreateFlashIcon;
	public Color CreateFlashIconColorRed;
	
	/// <summary>
	/// Frame counter for Update: the button checks run when it reaches 6 and then reset it.
	/// </summary>
	private int nthator;
	private FastGUITextureC new_email;
	private FastGUITextureC collection_full;
	/// <summary>
	/// Update clears this flag every frame while quests are active, so then only is_new_quest can
	/// pulse the NewMail icon.
	/// </summary>
	private bool is_new_mail;
	private bool is_new_quest;
	private bool is_collection_full;
	private bool quests_active;
	
	/// <summary>
	/// Static and shared by all instances; each review prompt sets it back to false, so one true
	/// allows at most one prompt.
	/// </summary>
	static public bool allowAskForReview = false;
	
	void Start () {	
		string deviceToken = EtceteraManager.deviceToken;
		
		new_email = (FastGUITextureC)NewMail.GetComponent(typeof(FastGUITextureC));
		collection_full = (FastGUITextureC)CollectionButton.GetComponent(typeof(FastGUITextureC));
		
		is_new_mail = false;
		nthator = 0;
		
		if(SaveGame.MaxMail > 4 && SaveGame.instance.Demo){
			Buyfullversion.SetActiveRecursively(true);
		}
		
		// Overwrites MaxDzbaneksNo, the limit that the collection-full checks compare against.
		if(SaveGame.instance.Demo){
			SaveGame.instance.MaxDzbaneksNo = SaveGame.instance.DemoIleSlotowKolekcji;
		}
		
		UpdateQuestMailButton();
	}
	
	void Update () {
		if(quests_active){
			is_new_mail = false;
		}
		
		if(is_new_mail || is_new_quest){
			// Sin(t*6)/2+0.5 gives a 0..1 pulse with a period of about 1.05 s; at t = 0 it is 0.5.
			new_email.UpdateColors(Mathf.Sin(Time.time*6f)/2f + 0.5f);
		}
		if(is_collection_full){
			collection_full.UpdateColors(Mathf.Sin(Time.time*6f)/2f + 0.5f);
		}else{
			collection_full.UpdateColors(1f);
		}
		
		nthator++;
		if(nthator >= 6){
			nthator = 0;
			
			if(SaveGame.instance.getSavedDzbaneksNo() > 0){
				CollectionButton.SetActiveRecursively(true);
			}else{
				CollectionButton.SetActiveRecursively(false);
			}
			
			// With a GameCenterObject present, NewsButton follows internet reachability; without
			// one it keeps its state.
			if(SaveGame.MaxMail >= 4){
				PageButton.SetActiveRecursively(true);
				
				if(GameCenterObject.instance){
					if(!GameCenterObject.instance.internetReachability){
						switchObjectOff(NewsButton);
					}else{
						switchObjectOn(NewsButton);
					}
				}
			}else{
				switchObjectOff(NewsButton);
				PageButton.SetActiveRecursively(false);
			}
			
			// Runs after the block above, so with no reachability PageButton is hidden even at
			// four or more mails.
			if(GameCenterObject.instance){
				if(!GameCenterObject.instance.internetReachability){
					PageButton.SetActiveRecursively(false);
				}
			}
			
			if(SaveGame.FirstEmail == 0){
				CreateButton.SetActiveRecursively(false);
			}else{
				CreateButton.SetActiveRecursively(true);
			}
			
			if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo){
				is_collection_full = true;
			}else{
				is_collection_full = false;
			}
			
			if(SaveGame.getKapucha() == 0){
				ShopButton.SetActiveRecursively(false);
			}else{
				ShopButton.SetActiveRecursively(true);
			}
			
			
			// Premium needs the full version, IsAllItems() == 0, MaxMail at least
			// UnlockingPremiumContentQuest and reachability; the editor always shows it.
			bool premium = false;
			
			if(
				SaveGame.IsAllItems() == 0 && 
				SaveGame.instance.Demo == false &&
				SaveGame.MaxMail >= UnlockingPremiumContentQuest
			){
				if(GameCenterObject.instance){
						if(GameCenterObject.instance.internetReachability){
							premium = true;
						}
				}
			}

			if(Application.isEditor){
				premium = true;
			}

			if(premium){
				switchObjectOn(PremiumContentButton);
			}else{
				switchObjectOff(PremiumContentButton);
			}
			
			if(GameCenterObject.instance){
				if(GameCenterObject.instance.isGCReady()){
					switchObjectOn(GameCenterButton);
					switchObjectOn(GameCenterAchievementsButton);
					
				}else{
					switchObjectOff(GameCenterButton);
					switchObjectOff(GameCenterAchievementsButton);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Both helpers skip null objects and skip the call when the active state already matches.
	/// </summary>
	private void switchObjectOn(GameObject go){
		if(go && !go.active){
			go.SetActiveRecursively(true);
		}
	}
	
	private void switchObjectOff(GameObject go){
		if(go && go.active){
			go.SetActiveRecursively(false);
		}
	}
	
	
	/// <summary>
	/// Setting 10 makes the next increment give 11, past the threshold of 6, so the checks run on
	/// the next frame.
	/// </summary>
	private void onWlotStart(){
		nthator = 10;
		
		UpdateQuestMailButton();
		IAPStore.singleton.UpdateAllItems();
	}
	
	private void onWlotEnd(){
		new_email.UpdateColors(1f);
		
		OrderPreview.instance.order_sent = false;
		
		// With Mails.Length 10, MaxMail can rise to at most 9; at the last mail a Game Center
		// achievement is submitted instead.
		if(SaveGame.MaxMail < Inventory.instance.mailbox.Mails.Length - 1){
			// Unlocking needs the current mail's sent and sold targets met, its reply given if it
			// is a reply mail, and the mail read (ReadedMail equals MaxMail).
			if(
				SaveGame.SentDzbaneksNo >= Inventory.instance.current_mail.WarunekWyslanychDzbankow && 
				SaveGame.SoldDzbaneksNo >= Inventory.instance.current_mail.WarunekSprzedanychDzbankow
			){
				if(SaveGame.isMailReplied == 1 || Inventory.instance.current_mail.isReply == false){
					if(
						SaveGame.MaxMail == SaveGame.ReadedMail
					){
						// Counters restart so the next mail's targets are counted from here.
						SaveGame.SentDzbaneksNo = 0;
						SaveGame.SoldDzbaneksNo = 0;
						SaveGame.isMailReplied = 0;
						SaveGame.MaxMail++;
						
						FlurryAnalytics.logEvent("Mail odblokowany " + SaveGame.MaxMail, false);
						
						// Storing AskForReview = 1 also arms the second prompt at the end of later
						// onWlotEnd calls.
						if(SaveGame.MaxMail == 4){
							PageButton.SetActiveRecursively(true);
							
		
							PlayerPrefs.SetInt("AskForReview", 1);

							if(SaveGame.instance != null && allowAskForReview == true){
								allowAskForReview = false;
								
								 EtceteraBinding.askForReview(
									0,
									0,
									"Do you like this game?",
									"Please review this game if you do!",
									"YOUR_APP_STORE_ID"
								);
							}
						}
						
						if(SaveGame.MaxMail > 4 && SaveGame.instance.Demo){
							Buyfullversion.SetActiveRecursively(true);
						}
					}
				}
			}
		}else{
			if(SaveGame.instance.Demo == false && GameCenterObject.instance != null){
				GameCenterObject.instance.SubmitAchievement("LCP_H05");
			}
		}
		
		Inventory.instance.UpdateCurrentMail();
		is_new_mail = false;
		if(SaveGame.MaxMail != SaveGame.ReadedMail){
			is_new_mail = true;
		}
		
		if(SaveGame.FirstEmail == 0 || SaveGame.ReplyEmail == 1){
			is_new_mail = true;
		}
		
		// While FirstEmail is 0, neither the flag nor the icon colour changes; otherwise a full
		// collection tints CreateFlashIcon red and a non-full one restores it.
		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo || SaveGame.FirstEmail == 0){
			if(SaveGame.FirstEmail != 0){
				is_collection_full = true;
				
				CreateFlashIcon.SendMessage("setColor", CreateFlashIconColorRed,SendMessageOptions.DontRequireReceiver);
			}
		}else if(SaveGame.FirstEmail != 0){
			CreateFlashIcon.SendMessage("restoreColor",SendMessageOptions.DontRequireReceiver);
			is_collection_full = false;
		}
		
		// Clears allowAskForReview before the null check, so the flag is spent even when no prompt
		// is shown.
		if(allowAskForReview == true && PlayerPrefs.GetInt("AskForReview", 0) == 1){
			allowAskForReview = false;
			
			if(SaveGame.instance != null){
				 EtceteraBinding.askForReview(
					0,
					168,
					"Do you like this game?",
					"Please review this game if you do!",
					"YOUR_APP_STORE_ID"
				);
			}
		}
	}
	
	private void UpdateQuestMailButton(){
		quests_active = GameMenu.instance.isQuestActive();
		
		// NewMail depends on whether a quest is cached before PrepareQuest runs; with no active
		// quest it is left unchanged.
		if(quests_active){
			QuestsClient.singleton.CalcQuestDay();
			if(QuestsClient.singleton.isQuestCached()){
				NewMail.SetActive(true);
			}else{
				NewMail.SetActive(false);
			}
			QuestsClient.singleton.PrepareQuest();
		}
		
		if(SaveGame.QuestNewLoaded == 1){
			is_new_quest = true;
		}else{
			is_new_quest = false;
		}
		if(SaveGame.QuestNewReply == 1){
			is_new_quest = true;
		}
	}
}
