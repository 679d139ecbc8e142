/*
 * Shows a downloadable news banner: when the network is reachable, Start launches three coroutines
 * fetching the image, a version number and a link, each with Time.time appended as a query value.
 * Every finished download calls updateTextureAndLink, which applies the banner only once all three
 * have succeeded and shows the exclamation sign when the version differs from the one stored in
 * PlayerPrefs. Clicking the banner opens store links, and SetExclamation(false) records the
 * version as seen.
 */
using UnityEngine;
using System.Collections;

public class News : MonoBehaviour {
	public static News instance;
	WWW www;
	
	public Texture2D texture,defaultTextureFull;
	
	public int version;
	public string linkAddress;
	
	public bool test;
	
	public string PicAdress;

	public string VerAdress;
	
	public string LnkAdress;

	public string PicAdress_Android;

	public string VerAdress_Android;
	
	public string LnkAdress_Android;
	
	public string PicAdress_TEST;

	public string VerAdress_TEST;
	
	public string LnkAdress_TEST;
	
	
	public Camera camera;
	
	public GameObject ExclamationSign;
	
	void Awake() {
		instance = this;
		// Last acknowledged banner version, 0 when none has been stored.
		version = PlayerPrefs.GetInt("NewsVersion", 0);
		
		// test swaps in the three test addresses before Start uses them.
		if (test) {
			PicAdress = PicAdress_TEST;
			VerAdress = VerAdress_TEST;
			LnkAdress = LnkAdress_TEST;
		}
		
	}

	void Start () {
	
	NetworkReachability internetReachability = Application.internetReachability;
	if(internetReachability != NetworkReachability.NotReachable) {
		StartCoroutine(DownloadPic());
		StartCoroutine(DownloadVer());
		StartCoroutine(DownloadLnk());
		
	} else {
		texture = null;
	}
	if(SaveGame.instance.Demo){
		
	} else {
	// Outside demo mode the shared material, and so every renderer using it, gets the full default
	// texture until a downloaded one replaces it.
	renderer.sharedMaterial.SetTexture("_MainTex", defaultTextureFull);}
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			RaycastHit hit = new RaycastHit();
			if (collider.Raycast(camera.ScreenPointToRay (Input.mousePosition), out hit, 100.0F)) {
				// Clicks act only once both an image and a link have arrived.
				if (texture != null && linkAddress != null) {
					EvBtnBannerPressed(linkAddress);
				}
			}
		}
	}
	
	void EvBtnBannerPressed(string m_strURL) {
		string m_strAppID = string.Empty;
		// check if it is iTurnes link -> add special id
		if (m_strURL.Contains("itunes.apple.com") || m_strURL.Contains("itms:")) {
			// find last / in URL -> before (id+24975030)
			int iLIndexURLSeparator = m_strURL.LastIndexOf("/id");
			int iLIndexParamsSeparator = m_strURL.IndexOf("?");
			int iLIndexNum = 0;
			// Example: a link ending in /id123?x=1 yields "/id123", then "123", which parses as a
			// number and opens the in-app store view; without a numeric id the link opens in the
			// browser.
			if (iLIndexURLSeparator > 0) {
				if (iLIndexParamsSeparator > iLIndexURLSeparator) {
					iLIndexNum = iLIndexParamsSeparator - iLIndexURLSeparator;
				}
				else {
					iLIndexNum = m_strURL.Length - iLIndexURLSeparator;
				}
				if (iLIndexNum > 0) {
					// check if it is id
					string strTempAppID = m_strURL.Substring(iLIndexURLSeparator, iLIndexNum);
					strTempAppID = strTempAppID.Replace("/id", string.Empty);
					long lID = 0;
					if (long.TryParse(strTempAppID, out lID)) {
						m_strAppID = strTempAppID;
					}
				}
			}
			if (m_strAppID != string.Empty) {
				StoreKitBinding.displayStoreWithProductId(m_strAppID);
			}
			else {
				Application.OpenURL(m_strURL);
			}
		}
		else {
			// do nothing
		}
	}
	
	IEnumerator DownloadPic() {
		www = new WWW(PicAdress + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null) {
			texture = www.texture;	
		} else {
			texture = null;
			Debug.Log(www.error);
		}
		www = null;
		updateTextureAndLink();
		yield return null;

	}
	
	IEnumerator DownloadVer() {
		WWW www = new WWW(VerAdress + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null) {
			version = -1; 
			int.TryParse(www.text, out version);
		} else {
			version = -1;
			Debug.Log(www.error);
		}
		www = null;
		updateTextureAndLink();
		yield return null;

	}
	
	IEnumerator DownloadLnk() {
		WWW www = new WWW(LnkAdress  + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null) {
			linkAddress = www.text;	
		} else {
			linkAddress = null;
			Debug.Log(www.error);
		}
		www = null;
		updateTextureAndLink();
		yield return null;

	}
	
	void updateTextureAndLink() {
	// Hidden first, so a partial or failed set of downloads leaves no sign showing.
	ExclamationSign.renderer.enabled = false;

	if (texture != null && linkAddress != null && version > -1) {
		// update graphics
		renderer.sharedMaterial.SetTexture("_MainTex", texture);
		// The -1 default here means a first run with any downloaded version of 0 or more shows the
		// sign.
		if (version != PlayerPrefs.GetInt("NewsVersion", -1)) {
			if (Application.internetReachability != NetworkReachability.NotReachable){
				SetExclamation(true);
			}
		}
	}
	}
	
	public void SetExclamation(bool aEnabled){
	ExclamationSign.renderer.enabled = aEnabled;
		// Hiding the sign acknowledges the news: the current version is saved, so the sign stays
		// off until a different version is downloaded.
		if (aEnabled) {
		// show exlamation
		} else {
		//hide exclamation
		// save version to memory
			PlayerPrefs.SetInt("NewsVersion", version);
		
	}
	}
	
	public void newsRed() {
	Invoke ("_newsRed", 0.5f);
	}
	public void _newsRed() {
		
	// Runs half a second after newsRed; skipped while the version is -1, so a failed download is
	// never stored as seen.
	if(News.instance.version != -1) News.instance.SetExclamation(false);
	}
}
