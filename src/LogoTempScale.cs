using UnityEngine;

public class LogoTempScale : MonoBehaviour {

	Vector3 org_scale;
	// Use this for initialization
	void Awake () {
		// Runs once in Awake. Every device whose name lacks "iPad" keeps the logo at 90% of its
		// authored scale.
		if(SystemInfo.deviceName.Contains("iPad"))
			return;
		transform.localScale = transform.localScale * 0.9f;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
