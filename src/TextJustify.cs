using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A text block of fixed width: setting text wraps it into lines of at most CharsPerLine characters
/// (at word breaks, or at any character in AsiaMode) and sets height to the lines' height.
/// </summary>
public class TextJustify : MonoBehaviour
{
	public int CharsPerLine = 32;
	public float LineHeight = 0.1f;
	public float bounds_height = 1f;
	public bool AsiaMode;

	[HideInInspector]
	public float height;

	public string text
	{
		get { return GetComponent<TextMesh>().text; }
		set
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in value.Split('\n'))
			{
				string line = string.Empty;
				string[] words = AsiaMode ? System.Array.ConvertAll(paragraph.ToCharArray(), c => c.ToString()) : paragraph.Split(' ');
				foreach (string word in words)
				{
					string longer = line.Length == 0 ? word : line + (AsiaMode ? "" : " ") + word;
					if (longer.Length > CharsPerLine && line.Length > 0)
					{
						lines.Add(line);
						line = word;
					}
					else
					{
						line = longer;
					}
				}
				lines.Add(line);
			}
			GetComponent<TextMesh>().text = string.Join("\n", lines.ToArray());
			height = lines.Count * LineHeight;
		}
	}
}
