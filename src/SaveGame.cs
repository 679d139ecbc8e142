/*
 * Persists game progress in PlayerPrefs: static properties each map one key to a counter, quest
 * state or currency value, with a default returned when the key is absent. Saved pots are strings
 * under "Dzban"+id keys, with ids taken from the SaveID counter that SaveDzbanek advances. Awake
 * rebuilds the SaveIDs list by probing every id below that counter. DzbanekSave is the serialized
 * pot model, GetObject and SetObject convert objects to and from XML strings, and GetMasterPath
 * locates the folder for image files shared with QuestsClient.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Serialized pot state; fields marked XmlIgnore, including the colour and pattern history lists,
/// live in memory only.
/// </summary>
public class DzbanekSave {
	[XmlIgnore]
	public bool history_updated = false;
	            public string guid_name;     
	            public int glinka_id;
                public int ornament_id;
                /////////////////////////
                public float height;
                ////////////////////////
                public Color[] save_farby;
                public PasekWzorkow[] save_wzorkow;
                public Vector3[] Skale;
                ///////////////////////////
                public int save_id;
				public int bump_id;
                ///////////////////////////
                
                public int version;
            
			
				[XmlIgnore]
				public List<Color[]> historia_farby = new List<Color[]>();
				[XmlIgnore]
				public List<PasekWzorkow[]> historia_wzorkow = new List<PasekWzorkow[]>();
                     
	/// <summary>
	/// Creates all 32 pattern strips with material_id -1, the marker that loadHistory skips as
	/// empty; Skale starts as 7 zero vectors.
	/// </summary>
	public DzbanekSave()
	{
		save_wzorkow = new PasekWzorkow[32];
		for(int i=0;i!=32;i++)
		{
			 save_wzorkow[i] = new PasekWzorkow();
			 save_wzorkow[i].material_id =- 1;
		}
		
		Skale = new Vector3[7];
		
		 glinka_id = 11;
                ornament_id = 1000;	

	}
}


/// <summary>
/// One pattern strip: which material it uses and its vertical position.
/// </summary>
public class PasekWzorkow
{
	public int material_id;
	public int pasek_y;
}


public class SaveGame : MonoBehaviour {
	
	   
	   public static SaveGame instance;
	   public int MaxDzbaneksNo = 2;
	   /// <summary>
	   /// -1 means nothing scheduled; FillCollectionSelector or SheduleLoadCollectionDzban set it,
	   /// and LoadCollectionDzban consumes it.
	   /// </summary>
	   private int sheduled_for_load_id=-1;
	   private int saved_dzbaneks_no;
		
		/// <summary>
		/// Ids of existing saves, ascending after Awake, since probing and SaveDzbanek both append
		/// in increasing order; getLastCollectionID relies on the last entry.
		/// </summary>
		public List<int> SaveIDs = new List<int>();
		
		public bool Demo;
		public bool ChinaVersion;
		public int[] DemoKategorie;
		public int DemoIleSlotowKolekcji;

	  [ContextMenu("Skasuj Save'a")]
	  void DeleteSave()
	  {
		  PlayerPrefs.DeleteAll();
	  }
	  
	  [ContextMenu("Dodaj Kapuste")]
	  void AddKapusta()
	  {
		changeKapucha(100000);
	  }
	
	
	void  Awake()
	{
		if (instance != null)Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
		
		// In this build the stored full-version flag overrides the Demo value set in the
		// inspector.
		if(ChinaVersion)
		{
			if(PlayerPrefs.GetInt("ChinskaPelnaWersja",0)==1) Demo = false;
			else Demo = true;
		}
		
		// Ids freed by deletions leave gaps that are skipped: with SaveID 4 and keys Dzban0,
		// Dzban2 and Dzban3 present, SaveIDs becomes [0, 2, 3].
		for(int i =0;i!= getSaveID();i++)
		{
		 //Sprawdz co zawiera SaveGame
		 string Qkey = "Dzban"+i.ToString();
		 if(PlayerPrefs.HasKey(Qkey))
		 {
			 SaveIDs.Add(i);
		 }
		
		}
		
    	saved_dzbaneks_no = 0;
		
		//Do demo
		if(getKapucha() > 10)
			TutorialState = 3;
		
	}
	
	/// <summary>
	/// Walks the list from the end and logs each id whose key is gone; the list itself is not
	/// changed.
	/// </summary>
	void checkSaveConsistency()
	{
	  if(SaveIDs.Count == 0)return;
	  
	  for(int i=SaveIDs.Count-1;i>=0;i--)
	  {
		bool wyrzuc = false;	  
		
		string Qkey = "Dzban"+SaveIDs[i].ToString();
		if(!PlayerPrefs.HasKey(Qkey))
		{
			wyrzuc = true;
			print("ERROR - save not found!");
		}
	  }
		
	  
	}
	
	/// <summary>
	/// Each of the 32 saved colours fills an 8x2 block of the colour texture: colour j covers
	/// columns 0–7 of rows 2j and 2j+1, so j = 5 paints rows 10 and 11. save_farby must hold at
	/// least 32 entries.
	/// </summary>
	public void loadHistory(DzbanekSave save)
	{
		
		for(int j=0;j!=32;j++)
		{
				Picker.instance.TeksturaKolorow.SetPixel(0,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(1,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(2,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(3,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(4,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(5,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(6,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(7,j*2,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(0,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(1,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(2,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(3,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(4,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(5,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(6,j*2+1,save.save_farby[j]);
				Picker.instance.TeksturaKolorow.SetPixel(7,j*2+1,save.save_farby[j]);
		}
					
					// Apply uploads the pixel changes; without it SetPixel edits stay invisible.
					Picker.instance.TeksturaKolorow.Apply();
					
					for(int i = 0; i!= 32;i++)
						{
							if(save.save_wzorkow[i].material_id!=-1)
							Picker.instance.MakeSaveWzorek(i,save.save_wzorkow[i].material_id,save.save_wzorkow[i].pasek_y);
						}
						
						
				Picker.instance.ClearMemory();
	}
	
	public static int getKapucha()
	{
	return PlayerPrefs.GetInt("Kapucha");
	}
	
	/// <summary>
	/// The balance is clamped at zero after the change: 50 plus -80 stores -30, which is then reset
	/// to 0. Requires SaveGame.instance to exist, since Demo is read from it.
	/// </summary>
	public static void changeKapucha(int change)
	{
		PlayerPrefs.SetInt("Kapucha",PlayerPrefs.GetInt("Kapucha") + change);	
	    if(getKapucha() < 0) 
			PlayerPrefs.SetInt("Kapucha",0);	
		
		// Casting the GameCenterObject to bool uses Unity's object test, so the achievement is
		// skipped when no live instance exists.
		if(PlayerPrefs.GetInt("Kapucha", 0) >= 10000 && !instance.Demo && (bool)GameCenterObject.instance)
			GameCenterObject.instance.SubmitAchievement("LCP_H04");

		if(onKapuchaChanged != null) onKapuchaChanged(PlayerPrefs.GetInt("Kapucha", 0));
	}
	
	
	/// <summary>
	/// Any error while deleting the PNG is swallowed. Only the first matching id is removed, and
	/// SaveID is not lowered, so ids are not reused.
	/// </summary>
	public void DeleteDzbanek(int saveID)
	{
	   PlayerPrefs.DeleteKey("Dzban"+saveID.ToString());
	   
	   //delete from disk
	   try {
	   File.Delete(GetMasterPath()+"Dzban"+saveID.ToString()+".png");
	   } catch(System.Exception e) {
			
		}
	
	   for(int i=0;i!= SaveIDs.Count;i++)
		{
			int si = SaveIDs[i];
			if(si == saveID) 
			{
			 SaveIDs.RemoveAt(i); 
			 return;
			}
		}
		
	}
	
	/// <summary>
	/// SaveDzbanek's save id comes from the counter, and Picker.Save runs before the TempDzban
	/// string is copied under the new Dzban key. The new id is the largest, so SaveIDs stays
	/// ascending. Incrementing TotalDzbaneksNo and SaveID, deleting the temp key and resetting the
	/// create state follow, and PlayerPrefs.Save writes it all to disk.
	/// </summary>
	public void SaveDzbanek()
	{
		int saveID = getSaveID();
		
		Picker.instance.getSave().guid_name = System.Guid.NewGuid().ToString();
		
		Picker.instance.getSave().save_id = saveID;
		Picker.instance.Save();
		
		string partial_dzban = PlayerPrefs.GetString("TempDzban");
		PlayerPrefs.SetString("Dzban"+saveID.ToString(),partial_dzban);
		
		SaveIDs.Add(saveID);
		TotalDzbaneksNo++;
		
		setSaveID(saveID+1);
		
		PlayerPrefs.DeleteKey("TempDzban");
		
		setCreateState(0);
		
	    PlayerPrefs.Save();
		
	}
	
	public int getSavedDzbaneksNo()
	{
		return SaveIDs.Count;
	}
	
	/// <summary>
	/// Lists only ids whose key still exists; afterwards the last listed id is also the one
	/// scheduled for loading.
	/// </summary>
	public void FillCollectionSelector(MenuSelector selector)
	{
		selector.ClearSelector();
		for(int i=0;i!= SaveIDs.Count;i++)
		{
			
			int saveid = SaveIDs[i];
			
			string fullpath = GetMasterPath()+"Dzban"+saveid.ToString()+".png";

			   if(PlayerPrefs.HasKey("Dzban"+saveid.ToString())==true)
			   {
					selector.AddCollectionItem(saveid);
					sheduled_for_load_id = saveid;
			   }
		}
		
	
	}
	
	/// <summary>
	/// Loads the scheduled pot, mirrors its string and id under the Gallery keys and clears the
	/// schedule. A second call without rescheduling would look up "Dzban-1".
	/// </summary>
	public void LoadCollectionDzban()
	{
		//Load Dzban from disk, send it to picker, apply it to Kalista
		Picker.instance.Reset(true);
		Picker.instance.Load("Dzban"+sheduled_for_load_id.ToString());
		PlayerPrefs.SetString("Gallery Dzban",PlayerPrefs.GetString("Dzban"+sheduled_for_load_id.ToString()));
		PlayerPrefs.SetInt("Gallery Dzban ID",sheduled_for_load_id);
		GameMenu.instance.OrderPrev.UpdatePhoto();
		sheduled_for_load_id = -1;
	}
	
	/// <summary>
	/// Throws when SaveIDs is empty, because index -1 is out of range.
	/// </summary>
	public int getLastCollectionID()
	{
		return SaveIDs[SaveIDs.Count-1];
	}
	
	public void SheduleLoadCollectionDzban(int saveID)
	{
		sheduled_for_load_id = saveID;
	}
	
	public int getSheduledDzban()
	{
	  return sheduled_for_load_id;
	}
	
	
	public static int getCreateState()
	{
		return PlayerPrefs.GetInt("CreateState",0);
	}
	public static void setCreateState(int state)
	{
		PlayerPrefs.SetInt("CreateState",state);
	}
	
	/// <summary>
	/// Next free save id, not the number of saves; deletions never lower it.
	/// </summary>
	public static int getSaveID()
	{
		return PlayerPrefs.GetInt("SaveID",0);
	}		
	public static void setSaveID(int saveid)
	{
		PlayerPrefs.SetInt("SaveID",saveid);
	}
	
	public static int getLastEditedSaveID()
	{
		return PlayerPrefs.GetInt("LastSaveID",0);
	}		
	public static void setLastEditedSaveID(int saveid)
	{
		PlayerPrefs.SetInt("LastSaveID",saveid);
	}
	
	/// <summary>
	/// Like the properties below, it writes straight to PlayerPrefs; values reach disk when
	/// PlayerPrefs is saved.
	/// </summary>
	public static int SentDzbaneksNo
	{
		get{return PlayerPrefs.GetInt("sent_dzbanek_no",0);}
		set{PlayerPrefs.SetInt("sent_dzbanek_no",value);}
	}
	
	public static int SoldDzbaneksNo
	{
		get{return PlayerPrefs.GetInt("sold_dzbanek_no",0);}
		set{PlayerPrefs.SetInt("sold_dzbanek_no",value);}
	}
	public static int PublishedDzbaneksNo
	{
		get{return PlayerPrefs.GetInt("published_dzbanek_no",0);}
		set{PlayerPrefs.SetInt("published_dzbanek_no",value);}
	}
	public static int TotalDzbaneksNo
	{
		get{return PlayerPrefs.GetInt("total_dzbanek_no",0);}
		set{PlayerPrefs.SetInt("total_dzbanek_no",value);}
	}
	public static int PaintedDzbaneksNo
	{
		get{return PlayerPrefs.GetInt("painted_dzbanek_no",0);}
		set{PlayerPrefs.SetInt("painted_dzbanek_no",value);}
	}
	
	public static int MaxMail
	{
		get{return PlayerPrefs.GetInt("max_mail",0);}
		set{PlayerPrefs.SetInt("max_mail",value);}
	}
	
	/// <summary>
	/// Defaults to 1 where the other counters default to 0.
	/// </summary>
	public static int QuestID
	{
		get{return PlayerPrefs.GetInt("QuestID",1);}
		set{PlayerPrefs.SetInt("QuestID",value);}
	}
	
	public static int ReadedMail
	{
		get{return PlayerPrefs.GetInt("readed_mail",0);}
		set{PlayerPrefs.SetInt("readed_mail",value);}
	}	
				public static int FirstEmail
				{
					get{return PlayerPrefs.GetInt("first_time_email",0);}
					set{PlayerPrefs.SetInt("first_time_email",value);}
				}
	public static int ReplyEmail
	{
		get{return PlayerPrefs.GetInt("reply_email",0);}
		set{PlayerPrefs.SetInt("reply_email",value);}
	}
				
    public static int FarbyNo
	{
		get{return PlayerPrefs.GetInt("FarbyNo",0);}
		set{PlayerPrefs.SetInt("FarbyNo",value);}
	}
	public static int WzorkiNo
	{
		get{return PlayerPrefs.GetInt("WzorkiNo",0);}
		set{PlayerPrefs.SetInt("WzorkiNo",value);}
	}
    public static int OrnamentsNo
	{
		get{return PlayerPrefs.GetInt("OrnamentsNo",0);}
		set{PlayerPrefs.SetInt("OrnamentsNo",value);}
	}
	
	
	public static int isMailReplied
	{
		get{return PlayerPrefs.GetInt("is_replied",0);}
		set{PlayerPrefs.SetInt("is_replied",value);}
	}
	
   public static int SelectedBrushCategory
	{
		get{return PlayerPrefs.GetInt("SelectedBrushCategory",0);}
		set{PlayerPrefs.SetInt("SelectedBrushCategory",value);}
	}		
	
	public static int TutorialState
	{
		get{return PlayerPrefs.GetInt("TutorialState",0);}
		set{PlayerPrefs.SetInt("TutorialState",value);}
	}
	/// <summary>
	/// Defaults to 0; QuestsClient writes -1 to mean cleared.
	/// </summary>
	public static int QuestCachedID
	{
		get{return PlayerPrefs.GetInt("QuestCachedID",0);}
		set{PlayerPrefs.SetInt("QuestCachedID",value);}
	}
	
	
	public static string QuestCachedMail
	{
		get{return PlayerPrefs.GetString("QuestCachedMail",string.Empty);}
		set{PlayerPrefs.SetString("QuestCachedMail", value);}
	}
	public static string QuestCachedPot 
	{
		get{return PlayerPrefs.GetString("QuestCachedPot",string.Empty);}
		set{PlayerPrefs.SetString("QuestCachedPot", value);}
	}
	
	public static int QuestNewLoaded
	{
		get{return PlayerPrefs.GetInt("QuestNewLoaded",0);}
		set{PlayerPrefs.SetInt("QuestNewLoaded",value);}
	}
	
	public static int QuestNewReply
	{
		get{return PlayerPrefs.GetInt("QuestNewReply",0);}
		set{PlayerPrefs.SetInt("QuestNewReply",value);}
	}
	
	
	public static int QuestActiveID
	{
		get{return PlayerPrefs.GetInt("QuestActiveID",0);}
		set{PlayerPrefs.SetInt("QuestActiveID",value);}
	}
	public static string QuestActiveMail
	{
		get{return PlayerPrefs.GetString("QuestActiveMail",string.Empty);}
		set{PlayerPrefs.SetString("QuestActiveMail", value);}
	}
	public static string QuestActivePot 
	{
		get{return PlayerPrefs.GetString("QuestActivePot",string.Empty);}
		set{PlayerPrefs.SetString("QuestActivePot", value);}
	}
	public static int QuestActiveCompleted
	{
		get{return PlayerPrefs.GetInt("QuestActiveCompleted",0);}
		set{PlayerPrefs.SetInt("QuestActiveCompleted",value);}
	}
	
	public static int QuestReplyLos
	{
		get{return PlayerPrefs.GetInt("QuestReplyLos",0);}
		set{PlayerPrefs.SetInt("QuestReplyLos",value);}
	}
	
	public static int QuestReward
	{
		get{return PlayerPrefs.GetInt("QuestReward",0);}
		set{PlayerPrefs.SetInt("QuestReward",value);}
	}
	
	public static int DeleteEnabled
	{
		get{return PlayerPrefs.GetInt("DeleteEnabled",0);}
		set{PlayerPrefs.SetInt("DeleteEnabled",value);}
	}
	
				public static System.Action onSoundONOFF;
			public static System.Action<int> onKapuchaChanged;
		/// <summary>
		/// Defaults to 1; the setter raises onSoundONOFF after storing, so listeners read the new
		/// value.
		/// </summary>
		public static int SoundONOFF
		{
			get{return PlayerPrefs.GetInt("SoundONOFF",1);}
			set{PlayerPrefs.SetInt("SoundONOFF",value);
				if(onSoundONOFF != null) onSoundONOFF();
				}
		}
		
	    //file communication
		public static string GetMasterPath()
		{
	      string Documents = Application.persistentDataPath.Substring(0,Application.persistentDataPath.Length-5);
	      Documents = Documents.Substring(0,Documents.LastIndexOf('/')) + "/Documents/";
		  return Documents;
		}
	      /// <summary>
	      /// Returns a texture in every case: a missing file or any read error leaves the 256x256
	      /// texture unloaded. Otherwise LoadImage resizes it to the PNG's own size.
	      /// </summary>
	      public static Texture2D GetExternalPNG(string file_name)
	      {
	       Texture2D img = new Texture2D(256,256,TextureFormat.ARGB32,false);	
		   
		   string s = GetMasterPath() + file_name+".png";
		   try
		    { 
		    if(File.Exists(s))
			{
			  FileStream file = new FileStream(s, FileMode.Open,FileAccess.Read);
						 System.Int64 len = file.Length;
						 
			       byte [] buffer =new byte[file.Length];
				   System.Int64 read = file.Read(buffer,0,(int)file.Length);
				   
				   file.Close();
				   
						
			     img.LoadImage(buffer);
				 buffer = null;
			}
			else
			{
				print("File: "+s+ " not found!");
			}
			 }
	        catch(System.Exception e)
			{
			}
	  return img;		
	      }
	
	/// <summary>
	/// Replaces the save list with one entry per photo mail, numbered from 1000, copying each
	/// mail's Dzbanek string; SaveID is left unchanged.
	/// </summary>
	public void DebugGiveAll()
	{
		
		SaveIDs.Clear();
		
		int save_id = 1000;
		
		for(int i = 0;i!= Inventory.instance.mailbox.Mails.Length;i++)
		if(Inventory.instance.mailbox.Mails[i].isPhoto == true)
		{
		  SaveIDs.Add(save_id);
		  
		  PlayerPrefs.SetString("Dzban"+save_id.ToString(),Inventory.instance.mailbox.Mails[i].Dzbanek);
		  
		  save_id++;
		}
		
	}
	
	/// <summary>
	/// An empty or missing key yields null. Any parse failure deletes the key and returns null, so
	/// a broken entry is discarded rather than retried. With XmlResolver set to null, no external
	/// resources are fetched while reading.
	/// </summary>
	public static object GetObject(string name, System.Type type)
	{
			string data = PlayerPrefs.GetString(name,string.Empty);
		    if(data == string.Empty) return null; 
           	try {
            XmlSerializer deserializer = new XmlSerializer(type);
            object result = null;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
			using(StringReader reader = new StringReader(data)) 
            using(XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                 result =  deserializer.Deserialize(xmlReader);
            }
            return result;
            
            }
		catch
		{
			PlayerPrefs.DeleteKey(name);
			return null;
		}
	}
	
	
	/// <summary>
	/// Serializes using the value's runtime type and drops any characters before the first '&lt;',
	/// such as an encoding preamble. A null value stores an empty string, which GetObject reads
	/// back as null.
	/// </summary>
	public static void SetObject(string name, object value)  {
		string data = string.Empty; 
		
		if(value != null)
		{
		 XmlSerializer serializer = new XmlSerializer(value.GetType()); 
		   using (MemoryStream stream = new MemoryStream()) 
        {
            serializer.Serialize(stream, value);
            data = System.Text.Encoding.ASCII.GetString(stream.ToArray());
             int start = data.IndexOfAny(new char[] { '<' });
             if (start > 0) data = data.Remove(0, start);

            // remove UTF encoding tag that is added
        }
		}
		PlayerPrefs.SetString(name,data);
	}
	
	/// <summary>
	/// Reads the AllItems flag; 0 when it was never set.
	/// </summary>
	public static int IsAllItems()
	{
		return PlayerPrefs.GetInt("AllItems",0);
	}
}
