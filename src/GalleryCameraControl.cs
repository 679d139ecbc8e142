/*
 * Orbits this object by the mouse. While the left button is held, each frame's pointer movement
 * becomes mouse_delta, which is added to a yaw and a pitch angle and applied as its local
 * rotation.
 */
using UnityEngine;

/// <summary>
/// Orbits its transform by drags; the gallery tutorial hand writes mouse_delta instead.
/// </summary>
public class GalleryCameraControl : MonoBehaviour
{
	public Vector3 mouse_delta;
	
	Vector3 prev_mouse_point;
	Vector3 CamRotation;
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			prev_mouse_point = Input.mousePosition;
		}
		if (Input.GetMouseButton(0))
		{
			mouse_delta = Input.mousePosition - prev_mouse_point;
			prev_mouse_point = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			mouse_delta = Vector3.zero;
		}
		
		CamRotation.y += mouse_delta.x*0.2f;
		// Dragging up lowers the pitch: 20 pixels up takes 2 degrees off, kept between -0.5 and
		// 15.
		CamRotation.x = Mathf.Clamp(CamRotation.x - mouse_delta.y*0.1f, -0.5f, 15);
		transform.localRotation = Quaternion.AngleAxis(CamRotation.y, Vector3.up)*Quaternion.AngleAxis(CamRotation.x, Vector3.right);
	}
}
