/*
 * onWlotEnd picks the next scene from PlayerPrefs flags, clearing the one it uses. Otherwise it
 * saves the pot and passes its stored string and ID to the gallery.
 */
using UnityEngine;

public class PhotoShoot : MonoBehaviour 
{
	
	private void onWlotEnd()
	{
		if (PlayerPrefs.GetInt("Printer Mode") == 1)
		{
			PlayerPrefs.SetInt("Printer Mode", 0);
			Application.LoadLevel("PotteryShopMobile");
		}
		else
		if (PlayerPrefs.GetInt("Gallery Mode") == 1)
		{
			PlayerPrefs.SetInt("Gallery Mode", 0);
			Application.LoadLevel("Galeria");
		}
		else
		{
			ThemeControl.instance.FadeEnd();
			SaveGame.instance.SaveDzbanek();
			int save_id = SaveGame.getSaveID()-1;
			PlayerPrefs.SetString("Gallery Dzban", PlayerPrefs.GetString("Dzban"+save_id));
			PlayerPrefs.SetInt("Gallery Dzban ID", save_id);
			PlayerPrefs.SetInt("Gallery Mode", 0);
			Application.LoadLevel("Galeria");
		}
	}
}
