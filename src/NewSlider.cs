/*
 * Vertical snapping picker: while activated, a press on this collider grabs it, dragging moves a
 * target offset for SliderParent, and release snaps that target to the nearest item slot, the
 * slots being Delta apart. Each frame SliderParent eases toward the target and each item eases to
 * its slot, with the selected item pushed out in x. AppendItem, RemoveAt and Clean keep the item
 * list and the selection in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScreenKeyboard = UnityEngine.TouchScreenKeyboard;

public class NewSlider : MonoBehaviour {
	public float Delta;
	public Transform SliderParent;
	
	private List<Transform> slider_items = new List<Transform>();
	
	/// <summary>
	/// Captured in Start; Clean puts the parent back here, while slider_target itself starts at
	/// zero.
	/// </summary>
	Vector3 slider_parent_org_position;
	bool grabbed;
	Vector3 slider_target;
	
	Vector3 grab_point;
	float slider_velocity;
	
	/// <summary>
	/// Held at -1 during a drag, so no item is pushed out and callers see no selection until
	/// release.
	/// </summary>
	int selected_item_id;
	
	bool activated;
	
	RaycastHit hit = new RaycastHit();
	
	void Start() {
		slider_parent_org_position = SliderParent.localPosition;
	}
	
	void Update() {
		if (activated) {
		if(Input.GetMouseButtonDown(0)) {
			if (collider.Raycast(GameMenu.instance.GUICamera.ScreenPointToRay (Input.mousePosition), out hit, 100.0F)) {
				grabbed = true;
				
				// The press and every drag point are converted at this same depth, so their y
				// difference is a movement in one plane.
				float zDelta = Mathf.Abs(GameMenu.instance.GUICamera.transform.position.z - SliderParent.position.y);
				Vector3 val = Input.mousePosition;
				val.z = zDelta;
				
				grab_point = GameMenu.instance.GUICamera.ScreenToWorldPoint (val);
				}
		}
		
		if(Input.GetMouseButton(0) && grabbed) {
			selected_item_id = -1;
			float zDelta = Mathf.Abs(GameMenu.instance.GUICamera.transform.position.z - SliderParent.position.y);
			Vector3 val = (Input.mousePosition);
			val.z = zDelta;
			
			Vector3 newTouchPoint = GameMenu.instance.GUICamera.ScreenToWorldPoint (val);
			
			// World-space y movement since the last frame, added straight to the local target.
			slider_velocity = newTouchPoint.y - grab_point.y;
			
			slider_target += Vector3.up * slider_velocity;
			
			grab_point = newTouchPoint;
			}
				
		// Any release while activated snaps, even one whose press did not start on the collider.
		if(Input.GetMouseButtonUp(0)) {
			grabbed = false;
			//compute the delta
			float rDx = (slider_target.y * 1) / Delta;
			
			
			// Example: Delta 2 and target y -4.6 give rDx -2.3, which rounds to item 2; the result
			// is held to 0..Count-1.
			selected_item_id = Mathf.Clamp(Mathf.RoundToInt(-rDx), 0, slider_items.Count-1);
			
			slider_target.y = -selected_item_id * Delta;
			
			
			}
			
		if (Vector3.Distance(slider_target, SliderParent.localPosition) > 0.001f) {
			// Eases about a sixth of the remaining gap per frame at 60 fps; the 0.001 threshold
			// stops the updates once close.
			SliderParent.localPosition = Vector3.Lerp(SliderParent.localPosition, slider_target, 10f * Time.deltaTime);
			}
			
		if (slider_items.Count > 0){
			for (int i = 0; i != slider_items.Count; i++) {
				Vector3 itemTraget = slider_items[i].localPosition;
				// Items stack Delta apart upward, so a parent y of -i*Delta lines item i up with
				// the slot at zero.
				itemTraget.y = i * Delta;
				
				if (i == selected_item_id) {
					itemTraget.x = 0.2f;
				}	else {
					itemTraget.x = 0;
				}

				slider_items[i].localPosition = Vector3.Lerp(slider_items[i].localPosition, itemTraget, 11f * Time.deltaTime); 
				}
			}
		}
	
	}
	
	public void AppendItem(Transform new_item) {
		slider_items.Add(new_item);
		new_item.parent = SliderParent;
		
		new_item.localPosition = new Vector3(0, (Delta * slider_items.Count) - 1, 0);
		new_item.localScale = Vector3.one; 	
	}
	
	public void RemoveSelectedItem()
	{ 
	RemoveAt(selected_item_id);
	}
	
public void RemoveAt(int i)
    {
        if (i >= 0 && slider_items.Count > i)
        {
            GameObject.Destroy(slider_items[i].gameObject);
            slider_items.RemoveAt(i);
            // Keeps the selection inside the shortened list and recentres on it; removing the
            // selected last item of three moves the selection to 1.
            selected_item_id = Mathf.Clamp(selected_item_id, 0, slider_items.Count - 1);
            slider_target.y = -selected_item_id * Delta;
        }
    }

public void Clean() {
		for (int i = 0; i != slider_items.Count; i++) {
		GameObject.Destroy(slider_items[i].gameObject);
	}
	slider_items.Clear();
	selected_item_id = 0;
	SliderParent.localPosition = slider_parent_org_position;
	slider_target = Vector3.zero;
}

public bool isGrabbed() {
	return grabbed;
}

public void Activate (bool flag) {
	activated = flag;
	}

public int GetSelectedItemID() {
	return selected_item_id;
	}
}
