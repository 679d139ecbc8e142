/*
 * Inspector-editable record grouping a ShopCategory, icon, name, flag and Materialy entries.
 */
using UnityEngine;

[System.Serializable]
public class WzorekCategory {
	
	public ShopCategory Kategoria;
	public bool Specjalna;
	public Texture2D Icon;
	public string NazwaKategori;
	
	public Materialy[] Lista;
}
