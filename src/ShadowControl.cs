using UnityEngine;

public class ShadowControl : MonoBehaviour
{
	/// <summary>
	/// Sizes the shadow to the pot's base width.
	/// </summary>
	public void SetScale(float skala)
	{
		transform.localScale = new Vector3(skala, 1, skala);
	}
}
