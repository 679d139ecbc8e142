/*
 * Renders the camera field into rt once, reads the image back and adds up the red channel of every
 * pixel. A sum of zero stores 0 under "Korean Available" and switches a selected Korean language
 * to English. Any other sum stores 1. The object then destroys itself.
 */
using UnityEngine;

public class KoreanDetection : MonoBehaviour {
	public RenderTexture rt;
	public Camera c;
	// Use this for initialization
	void Start () {
		c.Render();

		RenderTexture temp = RenderTexture.active;
		RenderTexture.active = rt; // Assign the source to destination
		
		Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0,0, false);	        
		texture.Apply();

		RenderTexture.active = temp;

				
		Color32[] pixels = texture.GetPixels32();
		int sum = 0;
		for(int i=0; i!=pixels.Length; i++){
			sum += pixels[i].r;
		}
		Destroy(texture);

		string lang = TextManager.getSelectedLanguage();

		if(string.IsNullOrEmpty(lang)){
			TextManager.Init();
			lang = TextManager.getSelectedLanguage();
		}


		if(sum == 0){
			if(lang == SystemLanguage.Korean.ToString()){
				TextManager.SelectLanguage(SystemLanguage.English);
			}
			PlayerPrefs.SetInt("Korean Available", 0);
		}else{
			PlayerPrefs.SetInt("Korean Available", 1);
		}
		Destroy(gameObject);
	}
	

}
