/*
 * Turns left-button mouse drags into an orbit rotation of this object that keeps some momentum.
 * Each frame the drag since the last frame is added to a clamped velocity, CamRotationDelta. That
 * velocity is then added to the accumulated angles in CamRotation. The rotation is rebuilt every
 * frame as yaw about up followed by pitch about right.
 */
using UnityEngine;

public class CameraPivotPrintShop : MonoBehaviour
{	
	float touch_distance;
	bool mouse_pressed;
	Vector3 prev_mouse_point;
	[HideInInspector]public Vector3 CamRotation;
	[HideInInspector]public Vector3 CamRotationDelta;
	public Vector3 mouse_delta;
	
	void Start() 
	{
		CamRotation.x = 0;
		CamRotation.y = 40;
		CamRotationDelta.x = 0;
		CamRotationDelta.y = 0;
	}
	
	void Update() 
	{
		if(Input.GetMouseButtonDown(0))
		{
			prev_mouse_point = Input.mousePosition;
			mouse_pressed = true;
		}
		
		if(Input.GetMouseButton(0) && mouse_pressed)
		{
			mouse_delta = Input.mousePosition-prev_mouse_point;
			prev_mouse_point = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			mouse_delta = Vector3.zero;
			mouse_pressed = false;
		}
			
		
		CamRotationDelta.x += (-mouse_delta.y)*0.01f;
		CamRotationDelta.y += (mouse_delta.x)*0.02f;
	
		CamRotationDelta.x = Mathf.Clamp(CamRotationDelta.x, -0.5f, 0.5f);
		CamRotationDelta.y = Mathf.Clamp(CamRotationDelta.y, -1.4f, 1.4f);

		
		CamRotation += CamRotationDelta;
		
		CamRotation.x = Mathf.Clamp(CamRotation.x, -0.5f, 15);
		
		// Eases the velocity 5% per frame toward 0.05° of yaw per frame, so pitch motion dies out
		// after release while the pivot keeps spinning slowly.
		CamRotationDelta = Vector3.Lerp(CamRotationDelta, Vector3.up*0.05f, 0.05f);
		
		transform.localRotation = Quaternion.AngleAxis (CamRotation.y, Vector3.up)*Quaternion.AngleAxis (CamRotation.x, Vector3.right);
	}
}
