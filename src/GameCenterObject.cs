/*
 * Keeps one persistent Game Center helper that logs the player in, reports leaderboard scores and
 * achievements, and grants achievements from saved progress. Awake stores the instance and reads
 * reachability and availability; Start schedules login five seconds later, and the authentication
 * event sets gcLogin and schedules the achievement sweep. Scores and achievements wait in separate
 * queues. Each submit sends the oldest queued item, and each success callback sends the next one.
 * A successful achievement report is recorded in PlayerPrefs under its identifier, and that flag
 * stops later sweeps and submits from sending it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameCenterObject : MonoBehaviour {

	/// <summary>
	/// Set only by onPlayerAuthenticated and never reset here; both submit methods ignore requests
	/// until it is true.
	/// </summary>
	public bool gcLogin;
	/// <summary>
	/// Read once in Awake; Login queries availability again instead of using this field.
	/// </summary>
	public bool gcAvailable;
	/// <summary>
	/// Refreshed only in Awake and OnApplicationPause, so it can lag behind the real network state
	/// between those calls.
	/// </summary>
	public bool internetReachability;

	/// <summary>
	/// Holds the last instance to run Awake; other scripts reach the helper through this.
	/// </summary>
	public static GameCenterObject instance;
	
	/// <summary>
	/// A pending report: ID is the leaderboard or achievement identifier, and val is the score or
	/// the percent complete sent (achievements always use 100).
	/// </summary>
	public struct sGCQueueItem
	{
		public string ID;
		public float val;
	}
	/// <summary>
	/// Both queues are capped at 100 entries by the submit methods; requests beyond that are
	/// dropped, not blocked.
	/// </summary>
	private Queue<sGCQueueItem> score_queue = new Queue<sGCQueueItem>();
	private Queue<sGCQueueItem> achievement_queue = new Queue<sGCQueueItem>();



	void Awake () { 
		
		instance = this;
		// Keeps this object across scene loads, so queued reports and event subscriptions survive
		// scene changes.
		DontDestroyOnLoad(gameObject);
		
		checkInternet();
		gcAvailable = GameCenterBinding.isGameCenterAvailable();
	}
	

	
	/// <summary>
	/// Subscribes to the plugin's static events; OnDisable must remove exactly the same handlers,
	/// or a disabled or destroyed component would still be called.
	/// </summary>
	void OnEnable()
	{
		// Listen to all the events so we can log them
		GameCenterManager.playerAuthenticated += onPlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate += onPlayerFailedToAuthenticate;

		GameCenterManager.reportScoreFinished += reportScoreFinished;
		GameCenterManager.reportScoreFailed += reportScoreFailed;

		GameCenterManager.reportAchievementFinished += reportAchievementFinished;
		GameCenterManager.reportAchievementFailed += reportAchievementFailed;

	}
	

	void OnDisable()
	{
		// Remove all event handlers
		GameCenterManager.playerAuthenticated -= onPlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= onPlayerFailedToAuthenticate;

		GameCenterManager.reportScoreFinished -= reportScoreFinished;
		GameCenterManager.reportScoreFailed -= reportScoreFailed;

		GameCenterManager.reportAchievementFinished -= reportAchievementFinished;
		GameCenterManager.reportAchievementFailed -= reportAchievementFailed;

	}
	

	void onPlayerAuthenticated()
	{
		print("-- onPlayerAuthenticated " + gcLogin);
		// The guard makes repeated authentication events schedule the sweep only once for this
		// component's lifetime.
		if(!gcLogin)
		{
			gcLogin = true;
			// Invoke finds the method by its string name, so renaming updateAchievements breaks
			// this without a compile error; the sweep runs two seconds after login.
			Invoke("updateAchievements", 2);
		}
	}

	void onPlayerFailedToAuthenticate(string error)
	{
		print("onPlayerFailedToAuthenticate");
	}

	void reportScoreFinished(string category)
	{
		print("reportScoreFinished");
		// Chains the next queued score. The failure callback does not chain, so leftover scores
		// wait for the next SubmitHighscore.
		_SubmitQueuedHighscore();
	}
	
	void reportScoreFailed(string error)
	{
		print("reportScoreFailed");
	}

	void reportAchievementFinished(string identifier)
	{
		print ("++++++++++++++++ reportAchievementFinished" + identifier  );
		// Marks the achievement as granted; SubmitAchievement and updateAchievements skip any
		// identifier whose key is 1.
		PlayerPrefs.SetInt(identifier, 1);

		_SubmitQueuedAchievement();
	}
	
	/// <summary>
	/// The PlayerPrefs flag stays unset here, so a later sweep can submit the achievement again;
	/// queued items wait for the next submit or success callback.
	/// </summary>
	void reportAchievementFailed(string error)
	{
		print ("reportAchievementFailed"  );

	}

	

	void Start () { 
		
		// Login runs five seconds after Start, invoked by name.
		Invoke("_Login", 5);

	}
	
	void _Login() {
		print("_Login");
		Login();
	}

	
	/// <summary>
	/// Unity calls this on pause and resume; besides Awake, it is the only place reachability is
	/// refreshed.
	/// </summary>
	public void OnApplicationPause(bool pause) {
		print("OnApplicationPause");
		checkInternet();

	}
	
	public void checkInternet() {
		if (iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable) 
		{ 
			internetReachability = true;
		}
		else 
		{
			internetReachability = false;
		}
	}

	/// <summary>
	/// If Game Center is available, this enables completion banners and starts authentication when
	/// needed. An already-authenticated player only gets a log message, which leaves gcLogin to the
	/// authentication event. If Game Center is unavailable, it shows an alert.
	/// </summary>
	void Login() {
		
		if(GameCenterBinding.isGameCenterAvailable()){

			GameCenterBinding.showCompletionBannerForAchievements();
			if(!GameCenterBinding.isPlayerAuthenticated()){
				GameCenterBinding.authenticateLocalPlayer();
			}
			else{
				print("logined");
			}
			

		}
		else{
			EtceteraBinding.showAlertWithTitleMessageAndButton("Logging error", "Game Center is unavailable.", "Close");

		}
	}

	/// <summary>
	/// True only when logged in, reachable and available; the submit methods check login and
	/// reachability but not availability.
	/// </summary>
	public bool isGCReady() {
		if(gcLogin && internetReachability && gcAvailable)return true;
		else return false;
	}



	public void ShowLeaderBoards()
	{
		print ("ShowLeaderBoards");
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}


	public void ShowAchievements()
	{
		print ("ShowAchievements" );
		GameCenterBinding.showAchievements();
	}

	public void SubmitHighscore( string leaderboardID, int score )
	{
		// The request is dropped silently when offline, when not logged in, or when 100 scores are
		// already waiting.
		if(internetReachability && gcLogin && score_queue.Count < 100)
		{
			sGCQueueItem el = new sGCQueueItem();
			el.ID = leaderboardID;
			// The int score is stored in the float field and cast back to long in
			// _SubmitQueuedHighscore.
			el.val = score;
			score_queue.Enqueue( el );
			// Sends the oldest queued score, which is not necessarily the one just added.
			_SubmitQueuedHighscore();
		}
	}

	public void SubmitAchievement( string achievementID)
	{
		print ("0 = " + internetReachability);
		print ("1 = " + gcLogin);
		print ("2 = " + achievement_queue.Count);

		if(internetReachability && gcLogin && achievement_queue.Count < 100)
		{
			print ("SubmitAchievement2");

			// Achievements already granted (key set to 1) are not queued again.
			if( PlayerPrefs.GetInt( achievementID, 0) == 0)
			{
				sGCQueueItem el = new sGCQueueItem();
				el.ID = achievementID;
				// A value of 100 reports the achievement as fully complete.
				el.val = 100.0f;
				achievement_queue.Enqueue( el );
				print ("achievement_queue.Count " + achievement_queue.Count);

					_SubmitQueuedAchievement();
			}
		}
	}
	

	/// <summary>
	/// Sends at most one item per call, oldest first; an empty queue does nothing.
	/// </summary>
	void _SubmitQueuedHighscore()
	{
		if( score_queue.Count > 0)
		{
			sGCQueueItem e = score_queue.Dequeue();
			GameCenterBinding.reportScore((long)e.val, e.ID);
		}
	}

	void _SubmitQueuedAchievement()
	{
		if( achievement_queue.Count > 0)
		{
			sGCQueueItem e = achievement_queue.Dequeue();
			print ("_SubmitQueuedAchievement " + e.ID);
			GameCenterBinding.reportAchievement(e.ID, e.val);
		}
	}

	/// <summary>
	/// Sweeps saved progress once after login and submits each achievement whose condition holds
	/// and whose PlayerPrefs flag is still 0; demo saves grant nothing. Each check reads SaveGame,
	/// Inventory and PlayerPrefs directly, so those instances must exist when the delayed call
	/// runs.
	/// </summary>
	void updateAchievements()
	{
		int number = 0;
		if(!SaveGame.instance.Demo)
		{
			if(SaveGame.TotalDzbaneksNo >= 3)
			{
				print ("++++++++++ xx");
				if(PlayerPrefs.GetInt("LCP_E01", 0) == 0 )
				{
					print ("++++++++++ yy");

					SubmitAchievement("LCP_E01");
				}
			}

			if(SaveGame.TotalDzbaneksNo >= 100 && PlayerPrefs.GetInt("LCP_H02", 0) == 0 )
			{
				SubmitAchievement("LCP_H02");
			}

			// Each category check follows one pattern: count items whose ItemKupiony key plus item
			// id equals 1, and submit when the count equals the list length. For example, 4 items
			// with 4 flags set submits, but 3 does not; an empty list gives 0 == 0 and submits.
			if(PlayerPrefs.GetInt("LCP_E04", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[2].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[2].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}

				if(number == Inventory.instance.Kategorie[2].Lista.Length)
				{
					SubmitAchievement("LCP_E04");
				}
			}
			
			if(PlayerPrefs.GetInt("LCP_E05", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[3].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[3].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[3].Lista.Length)		{SubmitAchievement("LCP_E05");}
			}

			
			if(PlayerPrefs.GetInt("LCP_E06", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[4].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[4].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[4].Lista.Length)		{SubmitAchievement("LCP_E06");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E07", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[5].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[5].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[5].Lista.Length)		{SubmitAchievement("LCP_E07"); }
			}
			
			if(PlayerPrefs.GetInt("LCP_E08", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[6].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[6].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[6].Lista.Length)		{SubmitAchievement("LCP_E08");	}
			}
			
			if(PlayerPrefs.GetInt("LCP_E09", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[7].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[7].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[7].Lista.Length)		{SubmitAchievement("LCP_E09");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E10", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[8].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[8].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[8].Lista.Length)		{SubmitAchievement("LCP_E10");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E11", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[9].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[9].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[9].Lista.Length)		{SubmitAchievement("LCP_E11");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E12", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[10].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[10].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[10].Lista.Length)		{SubmitAchievement("LCP_E12");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E13", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[11].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[11].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[11].Lista.Length)		{SubmitAchievement("LCP_E13");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E14", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[12].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[12].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[12].Lista.Length)		{SubmitAchievement("LCP_E14");}
			}
			
			if(PlayerPrefs.GetInt("LCP_E15", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[13].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[13].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[13].Lista.Length)		{SubmitAchievement("LCP_E15");}
			}
			
			
			if(PlayerPrefs.GetInt("LCP_M01", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[14].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[14].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[14].Lista.Length)		{SubmitAchievement("LCP_M01");}
			}
			// LCP_M02 reads category 16 and LCP_M03 reads category 15, so the indexes here do not
			// follow the achievement order.
			if(PlayerPrefs.GetInt("LCP_M02", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[16].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[16].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[16].Lista.Length)		{SubmitAchievement("LCP_M02");}
			}
			if(PlayerPrefs.GetInt("LCP_M03", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[15].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[15].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				if(number == Inventory.instance.Kategorie[15].Lista.Length)		{SubmitAchievement("LCP_M03");}
			}
			if(PlayerPrefs.GetInt("LCP_M04", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[1].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[1].Lista[i].id;
					// Here an item also counts when its Kupiony field is true, even without the
					// PlayerPrefs flag.
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1 || Inventory.instance.Kategorie[1].Lista[i].Kupiony)
					{
						number++;
					}
				}

				if(number == Inventory.instance.Kategorie[1].Lista.Length)		{SubmitAchievement("LCP_M04");}
			}
			if(PlayerPrefs.GetInt("LCP_M05", 0) == 0 )
			{
				number = 0;
				
				for (int i=0; i<Inventory.instance.Kategorie[0].Lista.Length; i++)
				{
					int id = Inventory.instance.Kategorie[0].Lista[i].id;
					if(PlayerPrefs.GetInt("ItemKupiony"+ id.ToString(), 0) == 1)
					{
						number++;
					}
				}
				
				// Requires exactly one fewer than the list length: with 6 items, 5 flags submits,
				// but 6 flags do not.
				if(number == Inventory.instance.Kategorie[0].Lista.Length - 1 )		{SubmitAchievement("LCP_M05");}
			}
			
			if(PlayerPrefs.GetInt("LCP_H04", 0) == 0 )
			{
				// Granted once the stored Kapucha value reaches 10000 or more.
				if(PlayerPrefs.GetInt("Kapucha", 0) >= 10000 )		{SubmitAchievement("LCP_H04");}
			}

			if(PlayerPrefs.GetInt("LCP_S01", 0) == 0 )
			{
				if( SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo)
					SubmitAchievement("LCP_S01");
			}
			

			if(PlayerPrefs.GetInt("LCP_S03", 0) == 0 )
			{
				if( SaveGame.PublishedDzbaneksNo > 0)		{SubmitAchievement("LCP_S03");}
			}

			if(PlayerPrefs.GetInt("LCP_E02", 0) == 0 )
			{
				if( SaveGame.instance.getSavedDzbaneksNo() > 0)		{SubmitAchievement("LCP_E02");}
			}
			if(PlayerPrefs.GetInt("LCP_H05", 0) == 0 )
			{
				// Holds once MaxMail reaches the last mailbox index, for example 9 when there are
				// 10 mails.
				if( SaveGame.MaxMail >= Inventory.instance.mailbox.Mails.Length - 1)		{SubmitAchievement("LCP_H05");}
			}

			
		}

	}

}
