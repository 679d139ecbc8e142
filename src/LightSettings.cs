/*
 * Sets the attached Light's intensity to 0.77 on start, if a Light exists.
 */
using UnityEngine;

public class LightSettings : MonoBehaviour
{
	public float intensity = 1.15f;
	void Start () 
	{
		Light light = (Light) GetComponent(typeof (Light)) ;
		
		if (light != null)
		{
			light.intensity = 0.77f;
		}
		
	}
}
