using UnityEngine;

/// <summary>
/// One mail; a mail with isPhoto is an order for the pot in Dzbanek (DzbanekSave XML).
/// From, Topic, Tresc, Odpowiedz and OdpowiedzNegatywna hold text IDs.
/// </summary>
public class Email : MonoBehaviour
{
	public string From;
	public string Topic;
	public string Tresc;
	public string Odpowiedz;
	public string OdpowiedzNegatywna;

	public bool isPhoto;
	public bool isReply;
	public bool UnlockQuests;
	public string PictureName;
	public string Dzbanek;
	public int KasaZaZamowienie;
	public int WarunekWyslanychDzbankow;
	public int WarunekSprzedanychDzbankow;

	public string getFrom()
	{
		return TextManager.GetStringByID(From);
	}

	public string getTopic()
	{
		return TextManager.GetStringByID(Topic);
	}

	public string getTresc()
	{
		return TextManager.GetStringByID(Tresc);
	}

	public string getOdpowiedz()
	{
		return TextManager.GetStringByID(Odpowiedz);
	}

	public string getOdpowiedzNegatywna()
	{
		return TextManager.GetStringByID(OdpowiedzNegatywna);
	}

	public void SaveIt()
	{
		PlayerPrefs.SetString("mail_save", Dzbanek);
	}
}
