using UnityEngine;

/// <summary>
/// Bakes the painted surface of the pot into one texture for the frozen mesh.
/// </summary>
public class BakeCamera : MonoBehaviour
{
	public static BakeCamera instance;
	public static System.Action onTextureBaked;
	
	Texture2D tekstura;
	
	void Awake()
	{
		instance = this;
		tekstura = new Texture2D(256, 256);
	}
	
	public void Bake()
	{
		tekstura.ReadPixels(new Rect(0, 0, tekstura.width, tekstura.height), 0, 0);
		tekstura.Apply();
		if (onTextureBaked != null) onTextureBaked();
	}
	
	public Texture getBakedTexture()
	{
		return tekstura;
	}
}
