/*
 * Shows a saved picture with the player's name and uploads it, with its save data, to a community
 * server. OpenNormal loads the picture into the shared material and keeps the texture.
 * SendToComunity later passes that texture to the upload coroutine, so OpenNormal has to run
 * first. The upload posts a multipart form with a SHA-1 based hash, reports the outcome through
 * GameMenu's success and error delegates, and counts only successful shares.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Text;
using System.Security.Cryptography;

public class ComunityPage : MonoBehaviour 
{
	public GameObject Picture;
	public GameObject CommunityPanel;
	public TextMesh name;

	private Texture2D texture;
	private string name_org_text;
	
	
	private string sol3 = "SALT_3_PLACEHOLDER";
	private string sol1 = "SALT_1_PLACEHOLDER";
	private string sol4 = "SALT_4_PLACEHOLDER";
	
	
	private void Start()
	{
		// The label's startup text is kept as a format template; onFacebookNameSet fills its {0}
		// with the stored name.
		name_org_text = name.text;
	}
	
	private void OnEnable()
	{
		FacebookLorlaRix.onFacebookNameSet += onFacebookNameSet;
		FacebookLorlaRix.onFacebookIDSet+= onFacebookIDSet;
	}
	
	private void OnDisable()
	{
		FacebookLorlaRix.onFacebookNameSet -= onFacebookNameSet;
		FacebookLorlaRix.onFacebookIDSet-= onFacebookIDSet;
	}
	
	private void onFacebookNameSet()
	{		
		print("onFacebookNameSet");
		if(name!=null)
		{
			// With the template "Hi {0}" and the stored name "Player", the label reads "Hi
			// Player"; a missing name gives "Hi ".
			name.text = String.Format(name_org_text,PlayerPrefs.GetString("FBNAME",String.Empty));
		}
	}
	private void onFacebookIDSet()
	{
	}
	
	private void Update()
	{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				// Escape acts like pressing the No button and hands control back to GameMenu.
				GameMenu.instance.HandleButton(Buttons.No);
				return;
			}
	}
	
	private void OpenNormal(string PictureName)
	{
		print("OpenNormal");
		CommunityPanel.SetActiveRecursively(true);
		
		texture = SaveGame.GetExternalPNG(PictureName);
		// Setting the texture on sharedMaterial changes every renderer that uses this material,
		// not only this picture.
		Picture.renderer.sharedMaterial.SetTexture("_MainTex",texture);
		
		// This overwrites the label with the bare name and drops the template text until
		// onFacebookNameSet formats it again.
		name.text = PlayerPrefs.GetString("FBNAME",String.Empty);
	}
	
	private void SendToComunity()
	{
		StartCoroutine(UploadComunityPhoto(texture));
	}
	
	
	IEnumerator UploadComunityPhoto(Texture2D photo)
	{
		
		// The activity view stays up for the whole request and is hidden once the request returns,
		// whether it succeeded or failed.
		EtceteraBinding.showActivityView();
		
		string UID = PlayerPrefs.GetString("FBUID",String.Empty);
		string FBNAME = PlayerPrefs.GetString("FBNAME",String.Empty);
		
		byte[] bytess = PNG.IDEncodeToPNG(photo);
		// Save data is read from PlayerPrefs under "Dzban" followed by the save id, and is sent as
		// ASCII bytes in the XML part.
		string save = PlayerPrefs.GetString("Dzban" + Picker.instance.getSave().save_id);
		byte[] save_bytes = Encoding.ASCII.GetBytes(save);

		
		// This local name is the upload file name; within this method it hides the TextMesh field
		// of the same name.
		string name = Picker.instance.getSave().guid_name +".png" ;
		string data_name = Picker.instance.getSave().guid_name + ".xml"; 
		
				
		string sol2 = "SALT_2_PLACEHOLDER";
		string key =  name;
		
		// The hash is the SHA-1 of three concatenated 40-character hex digests (sol1, the png file
		// name, sol2), giving one 40-character lowercase hex string.
		var hash = sha1(sha1(sol1)+sha1(key)+sha1(sol2));
		
		WWWForm form = new WWWForm();
		form.AddBinaryData("pot", bytess,name,"image/png");	
		form.AddBinaryData("potdata",save_bytes ,data_name,"text/xml");
		
		form.AddField("facebook_id",UID);
		form.AddField("name",FBNAME);
		form.AddField("hash",hash);
		
		string url = "http://www.community.example/user/add-pot";
		print("----------------------------===================== A");
		// Yielding on the WWW suspends the coroutine until the response or an error arrives.
		WWW w = new WWW(url,form);
		yield return w; 
		
		print("----------------------------===================== B");
		FlurryAnalytics.logEvent("Dzbanek doszedl do portalu",false);
		EtceteraBinding.hideActivityView();
		
		print("----------------------------===================== C");
		
		// Other scripts register here, in order to do somethig when comunity sharing succeeded or failed
		if(string.IsNullOrEmpty(w.error)) // error or success
		{
			if(GameMenu.onComunitySendSuccess != null)
			{
				print("----------------------------===================== D");
				GameMenu.onComunitySendSuccess(); // Success
			}
		}
		else
		{
			if(GameMenu.onComunitySendError != null)
			{
				print("----------------------------===================== E");
				GameMenu.onComunitySendError(); // Error
			}
		}
		
		// Only a share that succeeded increments number of published dzbaneks and submits it to GC
		if(!string.IsNullOrEmpty(w.error))
			yield break;
		print("----------------------------===================== F");
		// This is reached only when w.error is empty, so a failed upload neither raises the count
		// nor submits a score.
		SaveGame.PublishedDzbaneksNo++;
		
		if(!SaveGame.instance.Demo)
			GameCenterObject.instance.SubmitHighscore("id.lcp.SharedTotal", SaveGame.PublishedDzbaneksNo);
	}

	
	/// <summary>
	/// Hashes the ASCII bytes of the input with SHA-1 and writes each of the 20 bytes as two
	/// lowercase hex digits, for a 40-character result; for example, byte 0x0A becomes "0a".
	/// </summary>
	public string sha1(string unhashed)
	{
 		 byte[] bytes = Encoding.ASCII.GetBytes(unhashed);
		SHA1 sha = new SHA1CryptoServiceProvider();
		byte[] hashbytes = sha.ComputeHash(bytes);
		StringBuilder hash = new StringBuilder();
		
		for(int i = 0;i<hashbytes.Length;i++)
		{
			hash.Append(((byte) hashbytes[i]).ToString("x2"));
		}
		
		return hash.ToString();
	}
	
}
