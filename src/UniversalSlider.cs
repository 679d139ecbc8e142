/*
 * Drags one object along its local y: a press on this collider grabs it, dragging moves it within
 * minY-granica to maxY+granica, and after release it keeps moving with a velocity that shrinks 8%
 * per frame while being pulled 20% per frame back toward minY..maxY. The object is the first of
 * ObjectsToSlide, or the second when the first is inactive.
 */
using UnityEngine;

public class UniversalSlider : MonoBehaviour {
	public GameObject[] ObjectsToSlide;
	public Camera camera;
	
	public float speedFactor = 1f;
	public float granica = 1f;
	
	private GameObject ObjectToSlide {
		get {
			GameObject o = ObjectsToSlide[0];
			if (!o.activeSelf && ObjectsToSlide.Length > 1) {
				o = ObjectsToSlide[1];
			}
			
			return o;
		}	
	}
	
	Vector3 oPosition, touchPoint;
	
	float maxY, minY;
	
	bool grabed;

	void Awake () {
		minY = transform.localPosition.y;
		
		}
	
	void Update () {
		
		if(Input.GetMouseButtonDown(0)) {
			RaycastHit hit = new RaycastHit();
			if (collider.Raycast(camera.ScreenPointToRay (Input.mousePosition), out hit, 100.0F)) {
				touchPoint = camera.ScreenToWorldPoint (Input.mousePosition);
				grabed = true;
			}
		}
		
		if(Input.GetMouseButton(0) && grabed) {
			Vector3 newTouchPoint = camera.ScreenToWorldPoint (Input.mousePosition);
			
			float dif = (newTouchPoint.y - touchPoint.y) * speedFactor;
			
			touchPoint = newTouchPoint;
			
			Vector3 p = ObjectToSlide.transform.localPosition;
			
			p.y += dif * speedFactor;
			
			p.y = Mathf.Clamp(p.y, minY - granica, maxY + granica);
			
			// Stored so the motion carries on after release.
			velocity = dif;
			
			ObjectToSlide.transform.localPosition = p;
		}
		
		if(Input.GetMouseButtonUp(0) && grabed) {
			grabed = false;
		}
		
		if (!grabed) {
			float myv = velocity;
			
			Vector3 p = ObjectToSlide.transform.localPosition;
			if (p.y > maxY || p.y < minY) {
				if (p.y > maxY) {
					p.y = Mathf.Lerp(p.y, maxY, 0.2f);
				}
				if (p.y < minY) {
					p.y = Mathf.Lerp(p.y, minY, 0.2f);
				}
			}	
			
			velocity *= 0.92f;
			
			p.y += myv  * speedFactor;
			
			ObjectToSlide.transform.localPosition = p;
		}
		
	}
	
	private float velocity;
	
	public void Rewind() {
		Vector3 pos = ObjectToSlide.transform.localPosition;
		pos.y = minY;
		ObjectToSlide.transform.localPosition = pos;
	}
	
	/// <summary>
	/// minY becomes this transform's local y and maxY the given length floored at 0, which is 0
	/// until this is called; the object is rewound to minY.
	/// </summary>
	public void SetMaxLen(float aLength) {
		aLength = Mathf.Max(aLength, 0);
		
		minY = transform.localPosition.y;
		maxY = aLength;
		
		Vector3 pos = ObjectToSlide.transform.localPosition;
		pos.y = minY;
		ObjectToSlide.transform.localPosition = pos;
	}
	
}
