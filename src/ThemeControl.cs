using UnityEngine;
using System.IO;

/// <summary>
/// Shows the scene objects of one theme and swaps the pot on the wheel when a page switch asks for
/// it.
/// </summary>
public class ThemeControl : MonoBehaviour
{
	public static ThemeControl instance;
	
	/// <summary>
	/// One object per theme, indexed by (int)Themes.
	/// </summary>
	public GameObject[] Tematy;
	
	void Awake()
	{
		instance = this;
	}
	
	public void SwithTheme(Themes theme, bool podmien)
	{
		for (int i = 0; i != Tematy.Length; i++)
		{
			Tematy[i].SetActiveRecursively(i == (int)theme);
		}
		
		if (podmien && theme == Themes.Kolekcja)
		{
			PotterWheel.instance.PodmienDzbanekKolekcja();
		}
		// Back from the collection, the pot in progress (if any) returns to the wheel.
		if (podmien && theme == Themes.Gniecenie)
		{
			Picker.instance.Reset(true);
			Picker.instance.Load("TempDzban");
		}
	}
	
	public void ManualInit(Themes theme)
	{
		SwithTheme(theme, false);
	}
	
	public void PodmienDzbanek()
	{
		SaveGame.instance.LoadCollectionDzban();
	}
	
	/// <summary>
	/// Writes the photo of the finished pot under the ID SaveDzbanek is about to use.
	/// </summary>
	public void FadeEnd()
	{
		Texture2D zdjecie = new Texture2D(256, 256);
		zdjecie.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
		zdjecie.Apply();
		File.WriteAllBytes(SaveGame.GetMasterPath()+"Dzban"+SaveGame.getSaveID().ToString()+".png", PNG.IDEncodeToPNG(zdjecie));
	}
}
