using UnityEngine;

/// <summary>
/// The auction: sells the selected collection pot for a price based on its work.
/// </summary>
public class Sell : MonoBehaviour
{
	public GameObject SoldText;
	
	void EnterAuction(bool ponownie)
	{
		int saveID = Inventory.instance.getCollectionItem().saveID;
		int cena = Wycen((DzbanekSave)SaveGame.GetObject("Dzban"+saveID.ToString(), typeof(DzbanekSave)));
		
		SaveGame.changeKapucha(cena);
		SaveGame.SoldDzbaneksNo++;
		SaveGame.instance.DeleteDzbanek(saveID);
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
		}
		
		((TextSettings)SoldText.GetComponent(typeof(TextSettings))).FormatText(cena.ToString());
		if (SaveGame.SoundONOFF == 1) ((AudioSource)SoldText.GetComponent(typeof(AudioSource))).Play();
	}
	
	/// <summary>
	/// A base of 20 plus the height, the shaping (ring widths away from 1), painted bands,
	/// patterns and a non-default ornament.
	/// </summary>
	int Wycen(DzbanekSave dzbanek)
	{
		float cena = 20 + dzbanek.height*50;
		for (int i = 0; i != dzbanek.Skale.Length; i++)
		{
			cena += Mathf.Abs(dzbanek.Skale[i].x - 1)*10;
		}
		for (int i = 0; i != 32; i++)
		{
			if (!dzbanek.save_farby[i].Equals(Color.white)) cena += 2;
			if (dzbanek.save_wzorkow[i].material_id != -1) cena += 3;
		}
		if (dzbanek.ornament_id != 1000) cena += 25;
		
		return (int)cena;
	}
}
