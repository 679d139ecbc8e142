/*
 * Outside play mode, Edit holds this object at its local origin, otherwise 25 units up; Awake
 * always zeroes it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PageEditHelp : MonoBehaviour 
{
	public bool Edit;
	void Awake()
	{
		transform.localPosition = Vector3.zero;
	}
	
	void Update()
	{
		if(!Application.isPlaying)
		{
			if(Edit)
			{
				transform.localPosition = Vector3.zero;
			}
			else
			{
				transform.localPosition = Vector3.up * 25;
			}
		}

	}
}
