/*
 * Fetches a daily quest from a server and keeps it in two slots, cached and active, stored in
 * SaveGame's PlayerPrefs properties plus two image files. CalcQuestDay must run before
 * PrepareQuest, which either reports a quest that is already cached or downloads one. The day's
 * JSON record yields two keys, which then drive parallel downloads of a pot description and an
 * image. OnQuestDataReady fires once both pieces exist, and failures go to OnQuestDataError.
 * AcceptQuest copies the cached slot into the active one, and several steps post usage counters to
 * the server.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class QuestsClient : MonoBehaviour {
	
    public static QuestsClient singleton;
	// pytania dzienne

	private string server_url = "http://quests.example/";
	
    private string PlayerID="G:000000000";
    private DateTime FirstQuestDay = new DateTime(2013,8,1);
    private int quest_day;
    private int _questID;
    private int _price;
    /// <summary>
    /// Both events are static, so subscribers are shared across instances and outlive any single
    /// client.
    /// </summary>
    public static Action OnQuestDataReady;
    public static Action<Exception> OnQuestDataError;
	
	
    /// <summary>
    /// Subscribes Error so every reported failure is at least printed; OnDestroy removes it again.
    /// </summary>
    void Awake() {
        singleton = this;
        OnQuestDataError += new Action<Exception>(Error);
    }

    void OnDestroy() {
        OnQuestDataError -= new Action<Exception>(Error);
    }

    // Use this for initialization
    void Start () {
    }

    //check for interent 
    bool isInternet(){
        if(Application.internetReachability==NetworkReachability.NotReachable) {
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// Running-mean step: with prev 4, new 10 and step 3 it returns 4 + 6/3 = 6; step must be
	/// non-zero.
	/// </summary>
	float IncrementalAverage(float prev_value, float new_value, int step) {
	 return prev_value + (new_value - prev_value)/step;
    }
	
	
	public int getQuestDay()
	{
      return quest_day;
	}
	
	/// <summary>
	/// Promotes the cached quest to active, overwriting any previous active image, and resets
	/// completion to 0.
	/// </summary>
	public void AcceptQuest()
	{
		SaveGame.QuestActiveID = SaveGame.QuestCachedID;
        SaveGame.QuestActivePot = SaveGame.QuestCachedPot;
        SaveGame.QuestActiveMail = SaveGame.QuestCachedMail;
        SaveGame.QuestActiveCompleted = 0;
		if(File.Exists(QuestCacheImagePath()))
			File.Copy(QuestCacheImagePath(), QuestActiveImagePath(),true);
			
		IncQuestCounter("quest:"+getQuestDay().ToString()+":accepted_counter");
	}
	
	/// <summary>
	/// Wipes both slots; setting QuestCachedID to -1 makes isCurrentDayQuestLoaded false for every
	/// quest_day, which is at least 1.
	/// </summary>
	public void DisposeQuest()
	{
		SaveGame.QuestActiveID = -1;
		SaveGame.QuestActivePot = string.Empty;
		SaveGame.QuestActiveMail = string.Empty;
		SaveGame.QuestActiveCompleted = 0;
		SaveGame.QuestCachedID = -1;
		if(File.Exists(QuestCacheImagePath()))
			File.Delete(QuestCacheImagePath());	
		if(File.Exists(QuestActiveImagePath()))
			File.Delete(QuestActiveImagePath());	
	}
	
    void ReportQuest(int questID, int price) {
        StartCoroutine("_ReportQuest");
    }
	
	public void CalcQuestDay()
	{
        DateTime today = DateTime.Today;
        // Days elapsed since FirstQuestDay, clamped so that the reference day itself and any
        // earlier day both give 1.
        quest_day = Mathf.Clamp((today - FirstQuestDay).Days,1,100000);
        print("quest_day = "+quest_day);
		
		// A cache left over from another day clears the active quest as well, not just the cached
		// one.
		if(SaveGame.QuestCachedID != quest_day)
		   DisposeQuest();
	}
	
	public void OnApplicationPause(bool pause)
     {
     }
	
    public bool isCurrentDayQuestLoaded()
    {
        if(SaveGame.QuestCachedID == quest_day) return true;
        return false;
    }
	
    /// <summary>
    /// A quest that is fully cached and matches today is reported at once without network traffic;
    /// anything else triggers a fresh download.
    /// </summary>
    public void PrepareQuest() {
	    if(isQuestCached()==true && isCurrentDayQuestLoaded())
		{
            onQuestReady();
		}
		else
		 cacheQuest(quest_day);
    }
	
	
	/// <summary>
	/// Both the pot string and the image file must exist; either alone counts as not accepted.
	/// </summary>
	public bool isQuestAccepted()
	{
		bool retval = true;
		if(string.IsNullOrEmpty(SaveGame.QuestActivePot)) retval = false;
        if(!File.Exists(QuestActiveImagePath())) retval = false;
		return retval;
	}
	
    public bool isQuestCached() {
        bool retval = true;
        if(string.IsNullOrEmpty(SaveGame.QuestCachedPot)) retval = false;
        if(!File.Exists(QuestCacheImagePath())) retval = false;
        return retval;
    }
    /// <summary>
    /// Clears the pot and image first, so isQuestCached stays false until both new downloads have
    /// landed.
    /// </summary>
    void cacheQuest(int questID) {
		SaveGame.QuestCachedPot = string.Empty;
        if(File.Exists(QuestCacheImagePath()))
           File.Delete(QuestCacheImagePath());
        StartCoroutine("_getQuest",questID);
    }
	
	public void GetCounter(string counter_id, Action<int> callback)
	{
		if(isInternet())
		{
		  // Coroutines started by name take a single argument, so the id and callback travel
		  // together in an object array.
		  StartCoroutine("_GetCounter", new object [] { counter_id,callback});
		}
	}
	
	IEnumerator _GetCounter(object [] parms)
	{
		string counter_id = (string)parms[0];
		Action<int> callback = (Action<int>)parms[1];
		
		string QuestURL =  server_url +  "getcounter/"+counter_id;
		WWW www = new WWW(QuestURL);
		yield return www;
		// The callback runs only for a successful, non-empty response that parses as an int;
		// otherwise nothing is reported.
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			int counter = 0;
			if(int.TryParse(www.text, out counter))
			if(callback !=null)
				callback(counter);			
		}
	}
	
	public void IncQuestCounter(string counter_id)
	{
		if(isInternet())
		{
		  StartCoroutine("SendMessageToServer", counter_id);
		}
	}
	
    /// <summary>
    /// Posts the counter name as the "key" form field; the response is not read.
    /// </summary>
    IEnumerator SendMessageToServer(string message) 
	{//Send to server
        string QuestURL =  server_url +  "messagereceiver/";
        WWWForm form  = new WWWForm();
		
        form.AddField("key",message);
        WWW www = new WWW(QuestURL,form);
        yield return www;
	}
	
	
	IEnumerator _getQuest(int questID) {
	
        string QuestURL =  server_url +  "getquest/"+questID;
        // The id is recorded before the request finishes, so a failed download still matches
        // today. isQuestCached stays false, though, so PrepareQuest retries.
        SaveGame.QuestCachedID = questID;
        WWW www = new WWW(QuestURL);
        yield return www;
        if (www.error == null) {
            onQuestLoaded(www.text);
        } else {
            if (OnQuestDataError != null) 
            {
                var e = new Exception ("www.error = " + www.error);
                  OnQuestDataError(e);            
            }
        }
    }
    void onQuestLoaded(string www_text) {
        bool has_error = false;
        string quest_ftitle = string.Empty; 
        string quest_id = string.Empty;
        string quest_text = string.Empty;
        Hashtable data = null;
        try {
            // A decode failure or a non-string value under p1 or p2 is reported through
            // OnQuestDataError and stops the chain here.
            data = (Hashtable)MiniJSON.jsonDecode(www_text);
            quest_id =  (string )data["p1"];
            quest_text = (string )data["p2"];
        }
        catch(Exception e) {
            if (OnQuestDataError != null) 
                OnQuestDataError(e);
            return;
        }
        getQuestPot(quest_id,quest_text);
    }

    void getQuestPot(string P1, string P2) {
        if(!isInternet())
            return;
		// Reward and reply roll are drawn when the pot is requested; Range on ints excludes the
		// upper bound, so the reward lies in 300–1199.
		SaveGame.QuestReward = UnityEngine.Random.Range(300, 1200);
        SaveGame.QuestReplyLos = UnityEngine.Random.Range(0,100000);
        string QuestURLPot = string.Format("http://pots.example/public/pots/{0}/{1}.xml",P1,P2);
        string QuestURLImg = string.Format("http://pots.example/public/pots/{0}/{0}-{1}-256.jpg",P1,P2);
        // Pot and image download concurrently, and each completion calls onQuestReady. Because
        // cacheQuest cleared both beforehand, readiness is signalled only by whichever of the two
        // arrives last.
        StartCoroutine("_getQuestPot",QuestURLPot);
        StartCoroutine("_getQuestImg", QuestURLImg);
    }

    //get pot
    IEnumerator _getQuestPot(string url) {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null) {
            onQuestPotLoaded(www.text);
        } else {
            if (OnQuestDataError != null) 
            {
                var e = new Exception ("www.error = " + www.error);
                  OnQuestDataError(e);            
            }
        }
    }

    void onQuestPotLoaded(string www_text) {
        if(!string.IsNullOrEmpty(www_text)) {
            SaveGame.QuestCachedPot = www_text;
            onQuestReady();
        }
    }

    //get image
    IEnumerator _getQuestImg(string url) {
        WWW www = new WWW(url);
        // The request already started when it was built; the two-second pause only delays reading
        // its result.
        yield return new WaitForSeconds(2f);
        yield return www;
        if (www.error == null) {
            onQuestImgLoaded (www.bytes);
        } else {
            if (OnQuestDataError != null) 
            {
                var e = new Exception ("www.error = " + www.error);
                  OnQuestDataError(e);            
            }
        }
    }


    void onQuestImgLoaded(byte[] img) {
        if(img != null) {
            // The image is written to the cache path before the flag is set, so isQuestCached can
            // see it in onQuestReady.
            File.WriteAllBytes(QuestCacheImagePath(),img);
                SaveGame.QuestNewLoaded = 1;
                onQuestReady();
        }
    }

    void onQuestReady() {
        if ((isQuestCached() == true) && (OnQuestDataReady != null)) {
           OnQuestDataReady();
         }
    }
	
	
	/// <summary>
	/// Returns null when the chosen file is missing; otherwise the 1x1 texture is resized by
	/// LoadImage to the image's own size.
	/// </summary>
	public Texture2D getQuestImage(bool cached)
	{
	  string image_path = string.Empty;
	  if(cached)
	      image_path = QuestCacheImagePath();
	   else
		  image_path = QuestActiveImagePath();
	   
	  if(File.Exists(image_path))
       {
        byte[] imgbytes = File.ReadAllBytes(image_path);
        Texture2D tex = new Texture2D(1,1);
        tex.LoadImage(imgbytes);
        return tex;
       }
	   return null;
	}
	
    public string QuestCacheImagePath() {
        return SaveGame.GetMasterPath()+"QuestCache.jpg";
    }
    public string QuestActiveImagePath() {
        return SaveGame.GetMasterPath()+"QuestActive.jpg";
    }
    void Error(Exception e) {
        print(e);
    }
	
	/// <summary>
	/// Adds the reward rolled in getQuestPot to the player's currency and bumps the day's success
	/// counter.
	/// </summary>
	public void GiveReward()
	{
	   IncQuestCounter("quest:"+getQuestDay().ToString()+":successful_counter");
       SaveGame.changeKapucha(SaveGame.QuestReward);
	}
	  
	[ContextMenu("DeleteQuests")]
	void ClearQuests()
	{
        SaveGame.QuestActiveID = -1;
        SaveGame.QuestCachedID = -1;
        SaveGame.QuestActivePot = null;
        SaveGame.QuestCachedPot = null;
        SaveGame.QuestActiveCompleted = 0;
        if(File.Exists(QuestCacheImagePath()))
           File.Delete(QuestCacheImagePath());
		if(File.Exists(QuestActiveImagePath()))
           File.Delete(QuestActiveImagePath());			
	
	}
	  
	[ContextMenu("Delete Quest Cache")]
	void ClearQuests2()
	{
		// Removing only the cached image is enough to make isQuestCached false and force a
		// refetch.
		if(File.Exists(QuestCacheImagePath()))
           File.Delete(QuestCacheImagePath());
					
	
	}
}
