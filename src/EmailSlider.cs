/*
 * Scrolls a slider object vertically when its collider is dragged. Update eases the visible offset
 * toward a target each frame and adds drag movement to the target while the mouse is held. The
 * target is clamped to the range from 0 to the length given by SetMaxLen only when the button is
 * released.
 */
using UnityEngine;

public class EmailSlider : MonoBehaviour 
{
	public GameObject Slider;

	public float Czulosc;
	public float dz;

	private float selector_y;
	public float selector_y_target;

	private float orginal_y;


	float maksymalna_dlugosc_maila;

	private Vector3 selector_position;


	// umozliwia nam chwycenie za pasek i wysuwanie go
		private bool grabbed;
		private Vector3 grab_point;
		private Vector3 grab_start_point;

	void Start () 
	{
	selector_position = Slider.transform.localPosition;
	orginal_y = Slider.transform.localPosition.y;
	
	grabbed = false;
	}
	
	void Update () 
	{	
	// Czulosc is the fraction of the distance covered per frame: with 0.2, an offset at 0 heading
	// to 10 becomes 2, then 3.6.
	selector_y = Mathf.Lerp(selector_y,selector_y_target,Czulosc);

	selector_position.y = orginal_y + selector_y;

	Slider.transform.localPosition = selector_position;	
		
		// The ray comes from the second camera in Camera.allCameras, so at least two cameras must
		// exist.
		RaycastHit hit;
	
			// chwytanie
	if(Input.GetMouseButtonDown(0) && collider.Raycast(Camera.allCameras[1].ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity))
	{
		if(hit.collider.gameObject == gameObject)
		{
			grabbed = true;
			grab_point = hit.point;
			grab_start_point = hit.point;
		}
	}
	
			//puszczanie
	if(Input.GetMouseButtonUp(0))
	{
		grabbed = false;
	
		// While dragging, the target can go below 0 or past the maximum; it snaps back only here,
		// on release.
		if(selector_y_target < 0)
		{
			selector_y_target = 0;
		}
		
		if(selector_y_target > maksymalna_dlugosc_maila)
		{
			selector_y_target = maksymalna_dlugosc_maila;
		}
	}
	
	
	
			// przesuwanie
	if(Input.GetMouseButton(0))
	{
		if(grabbed)
		{
			RaycastHit hit2;
			
			if(collider.Raycast(Camera.allCameras[1].ScreenPointToRay(Input.mousePosition), out hit2,float.PositiveInfinity))
			{
				if(hit2.collider.gameObject == gameObject)
				{
				// Only the vertical movement of the hit point counts, measured from the last
				// frame's point, so each frame adds just the newest drag step.
				selector_y_target += (hit2.point.y - grab_point.y);
			
			
				grab_point = hit2.point;
				}
			}
		}
	}
		
	}
	
	public void SetMaxLen(float max_len)
	{
		maksymalna_dlugosc_maila = max_len * 1.0f;
	}

	public void Rewind()
	{
		// Resets both the offset and its target, so the slider jumps to the top instead of easing
		// there.
		selector_y = 0;
		selector_y_target = 0;
	}

	void onWylot()
	{
		
	}
}
