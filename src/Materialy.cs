using UnityEngine;

/// <summary>
/// One catalogue item: a clay, paint, pattern or ornament. Texture names are loaded from Resources
/// "_brushes/".
/// </summary>
public class Materialy : MonoBehaviour
{
	public int id;
	public int Cena;
	public bool Kupiony;
	public ShopCategory Kategoria;
	
	public string IkonaSklepowaName;
	public string TeksturaName;
	public string[] TeksturaBurnedName;
	public string[] TeksturaBump;
	
	/// <summary>
	/// Number of pattern rows in the stamp texture.
	/// </summary>
	public int Height = 1;
	public float TilingX = 1;
	public bool Farba;
	public Color Specular;
	public float Shines;
	
	/// <summary>
	/// Locked items open once a purchase stores a PlayerPrefs key named after the item's object.
	/// </summary>
	public bool Zablokowany;
	
	public bool isUnlocked()
	{
		if (PlayerPrefs.HasKey(name)) Zablokowany = false;
		return !Zablokowany;
	}
}
