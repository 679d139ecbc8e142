using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mails in the order they unlock; SaveGame.MaxMail is the current one. Mails moved by
/// InsertAfterCurrentMail are moved again at every start from PlayerPrefs "MailOrder".
/// </summary>
public class MailBox : MonoBehaviour
{
	public Email[] Mails;

	void Awake()
	{
		// "MailOrder" holds "position:name;" per move, replayed in order.
		foreach (string move in PlayerPrefs.GetString("MailOrder").Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = move.IndexOf(':');
			Move(move.Substring(colon + 1), int.Parse(move.Substring(0, colon)));
		}
	}

	public int getMailsNo()
	{
		return Mails.Length;
	}

	public Email getCurrentMail()
	{
		return Mails[SaveGame.MaxMail];
	}

	public Email getMail(int index)
	{
		return Mails[index];
	}

	public void InsertAfterCurrentMail(string name)
	{
		// A mail already reached stays where it is (a restored purchase inserts again).
		if (System.Array.FindIndex(Mails, m => m.name == name) <= SaveGame.MaxMail) return;

		int position = SaveGame.MaxMail + 1;
		Move(name, position);
		PlayerPrefs.SetString("MailOrder", PlayerPrefs.GetString("MailOrder") + position + ":" + name + ";");
	}

	void Move(string name, int position)
	{
		List<Email> list = new List<Email>(Mails);
		Email mail = list.Find(m => m.name == name);
		list.Remove(mail);
		list.Insert(Mathf.Clamp(position, 0, list.Count), mail);
		Mails = list.ToArray();
	}
}
