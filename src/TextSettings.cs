/*
 * Fills this object's TextMesh with the string for textID in the selected language. It keeps that
 * string in org_text as the template FormatText fills in, and it can switch to another ID and back
 * again.
 */
using UnityEngine;

/// <summary>
/// Puts the text of textID, in the selected language, on this object's TextMesh.
/// </summary>
public class TextSettings : MonoBehaviour
{
	public string textID = string.Empty;

	[HideInInspector]
	public string org_text;

	string original_textID;

	public Color mColor
	{
		get { return renderer.material.color; }
		set { renderer.material.color = value; }
	}

	void Awake()
	{
		UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		org_text = TextManager.GetStringByID(textID);
		GetComponent<TextMesh>().text = org_text;
	}

	public void FormatText(string arg)
	{
		GetComponent<TextMesh>().text = string.Format(org_text, arg);
	}

	public void setNewTextID(string id)
	{
		// Only the first switch records the ID to return to, so after several switches
		// setOriginalTextID still restores the starting one.
		original_textID = original_textID ?? textID;
		textID = id;
		UpdateLanguage();
	}

	public void setOriginalTextID()
	{
		textID = original_textID ?? textID;
		UpdateLanguage();
	}
}
