using UnityEngine;

public class IconGlueMaster : MonoBehaviour
{
	/// <summary>
	/// True only on the page the GUI camera shows.
	/// </summary>
	public bool UpdateMe;
}
