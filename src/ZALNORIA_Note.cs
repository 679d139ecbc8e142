/*
 * Attaches a text note with an ENoteType level to a GameObject.
 */
using UnityEngine;

public class ZALNORIA_Note : MonoBehaviour
{
	public string _Text;
	public ZALNORIA_Enums.ENoteType _Type;
	
} // ZALNORIA_Note.cs
