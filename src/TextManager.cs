using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// String tables: Resources/lang/<SystemLanguage name>.txt, one "ID=text" a line ("\n" is a newline).
/// An ID missing from the selected language falls back to English, then to the ID itself.
/// </summary>
public static class TextManager
{
	// Index into LanguageFlag.Flags, the order of the language buttons.
	static readonly string[] Languages = { "English", "French", "Italian", "Polish", "German", "Chinese", "Japanese", "Spanish", "Russian", "Korean", "Portuguese", "Arabic" };

	public static int selected_language_id;
	static string selected_language = string.Empty;
	static Dictionary<string, string> texts;
	static Dictionary<string, string> english;

	public static void Init()
	{
		Load(PlayerPrefs.GetString("Language", SystemLanguage.English.ToString()));
	}

	public static string getSelectedLanguage()
	{
		return selected_language;
	}

	public static void SelectLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetString("Language", language.ToString());
		Load(language.ToString());

		// From every root down, hidden objects included (a hidden button or hint shows its text later).
		foreach (Transform root in (Transform[])Object.FindObjectsOfType(typeof(Transform)))
			if (root.parent == null)
				foreach (TextSettings ts in root.gameObject.GetComponentsInChildren<TextSettings>(true))
					ts.UpdateLanguage();
		foreach (LanguageFlag lf in (LanguageFlag[])Object.FindObjectsOfType(typeof(LanguageFlag)))
			lf.ChangeFlag(selected_language_id);
	}

	public static string GetStringByID(string id)
	{
		if (texts == null) Init();

		string text;
		if (texts.TryGetValue(id, out text) || english.TryGetValue(id, out text)) return text;
		return id;
	}

	public static bool isAsian()
	{
		return selected_language == "Chinese" || selected_language == "Japanese" || selected_language == "Korean";
	}

	static void Load(string language)
	{
		selected_language = language;
		selected_language_id = System.Array.IndexOf(Languages, language);
		if (english == null) english = Read("English");
		texts = language == "English" ? english : Read(language);
	}

	static Dictionary<string, string> Read(string language)
	{
		Dictionary<string, string> table = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("lang/" + language) as TextAsset;
		if (asset == null) return table;

		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		return table;
	}
}
