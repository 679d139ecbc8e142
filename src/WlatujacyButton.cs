/*
 * Button that slides sideways when toggled: a touch that begins and ends on the same entry of
 * colliders toggles it, and entry 2 also passes ButtonId to GameMenu. slide_target switches
 * between 0 and 1 and slide_x eases toward it, moving the button left by slide_x times
 * DlugoscWylotu and dimming it. All instances share the static onToggle, and toggling one raises
 * it first so every other instance that is out slides back.
 */
using System;
using UnityEngine;
using TouchScreenKeyboard = UnityEngine.TouchScreenKeyboard;

public class WlatujacyButton : MonoBehaviour {
	
	private Camera GUICamera;
	public float DlugoscWylotu;
	
	private Vector3 orginal_photo_pos;
	
	public GameObject[] colliders;
	
	public Buttons ButtonId; 
	
	public Burn burnControll;
	
	float slide_x,slide_target;
	bool activated;

	void RefreshAspectRatio() {
		// Start calls resetSliderPos, which restores whatever position was recorded here by then.
		orginal_photo_pos = transform.localPosition;
	}
	
	void Awake () {
		fg=(FastGUITextureC)gameObject.GetComponent(typeof(FastGUITextureC));
	}

	void Start () {
		GUICamera = GameMenu.instance.GUICamera;
		resetSliderPos();
		activated = false;
		onToggle += onToggleFunc;
	}

	public GameObject text;
	
	public void resetSliderPos() {
		transform.localPosition = orginal_photo_pos;
		
		slide_x = 0f;
		slide_target = 0;
		
		if (text) {
			text.renderer.enabled = true;
			
			
		}
	}
	
	public bool OrderSend;
	
	private FastGUITextureC fg;

void Update () {
	
	
	// Nothing, touch handling included, runs while the renderer isn't visible.
	if (!renderer.isVisible) return;
  
	slide_x = Mathf.Lerp(slide_x, slide_target, 0.1f);
	// Example: slide_x 1 gives x = -DlugoscWylotu and brightness 0.4, and 0 gives x 0 and full
	// brightness; y and z are set to zero while it moves.
	if (Mathf.Abs(slide_x - slide_target) > 0.01f) {
		Vector3 p = Vector3.zero;
		p.x = p.x - (slide_x * DlugoscWylotu);
		
		transform.localPosition = p;
		fg.UpdateColors(Mathf.Lerp(0.4f, 1, 1-slide_x));
	}
	
	for (int j=0; j != Input3.touches.Count; j++) {
		if (Input3.touches[j].phase == TouchPhase.Began) {
		
		// Kept across frames until the touch ends; a press on entry 2 of the Burn button starts
		// the fire at once.
		buttonClicked = getClickedButton (j);
		// fix burn
		if (buttonClicked == 2 && (burnControll) && (ButtonId == Buttons.Burn)) { 
			Sounds.instance.FireingStart.Play();
			burnControll.StartFire(Input.mousePosition);
		}
		}
	
		if (Input3.touches[j].phase == TouchPhase.Ended ||Input3.touches[j].phase == TouchPhase.Canceled ) {
			// just finished a click
			if (buttonClicked != -1) {

				int i = getClickedButton (j);
				
				// it was the same
				if (i == buttonClicked) {
					// Only a release over the same entry as the press counts; entries 0 and 1 only
					// toggle.
					switch (buttonClicked) {
					case 0: {
						ToggleHide();
						break;
					}
						
					case 1: {
						 ToggleHide();
						break;	
					}	
						
					case 2: {
						
						ToggleHide();
						GameMenu.instance.HandleButton( ButtonId);
						break;	
					}
						
					}
					if (buttonClicked == 2 && (burnControll)){
						if ((ButtonId == Buttons.Burn) || (ButtonId == Buttons.Ready)){
						burnControll.NormalFX.SetActiveRecursively(false);
					}
					}
					
					buttonClicked = -1;
				}
			}
			
		}
	}
}

private int buttonClicked = -1;

int getClickedButton(int j) {
	// Returns the first hit in array order, or -1.
	for (int i=0; i < colliders.Length; i++) {

		RaycastHit hit = new RaycastHit();

		// checking clicks on colliders
		if (colliders[i].collider.Raycast (GUICamera.ScreenPointToRay (Input3.touches[j].position), out hit, 100.0F)) {

			 return i;

		}
	}
	return -1;
}


public static Action onToggle;

bool ignore_toggle;

void onToggleFunc() {
	// Set by this instance's own ToggleHide, so raising the event doesn't undo its own flip.
	if (ignore_toggle) return;

	if (slide_target > 0) {
		SuperTutorial.instance.ToggleFlashing(false);
	}else {
		SuperTutorial.instance.ToggleFlashing(true);
	}
	
	// Another button that was out is pulled back to 0 and its text flipped; with OrderSend set,
	// MoveToSaved runs because the target is now 0.
	if (slide_target > 0.5f) {
		// it is on, hide it without invoking the res
		slide_target = 0f;
		
		if (text) {
			text.renderer.enabled = !text.renderer.enabled;	
		}
		
				if (OrderSend) {
							
						if (slide_target < 0.5) {
							// send the order
							if (OrderPreview.instance) {
								OrderPreview.instance.MoveToSaved();
							}
						} else {
							if (OrderPreview.instance) {
								OrderPreview.instance.MoveToCenter();
							}
						}
					}
		
	} 
}


void ToggleHide() {
		ignore_toggle = true;

		// Others are closed before this one flips.
		if (onToggle != null) onToggle();
		
		slide_target = 1f - slide_target;

		if (text) {
			text.renderer.enabled = !text.renderer.enabled;	
		}
		
		if (slide_target > 0) {
			SuperTutorial.instance.ToggleFlashing(false);
		} else {
			SuperTutorial.instance.ToggleFlashing(true);
		}

		if (OrderSend) {
						
					if (slide_target < 0.5) {
						// send the order
						if (OrderPreview.instance) {
							OrderPreview.instance.MoveToSaved();
						}
					} else {
						if (OrderPreview.instance) {
							OrderPreview.instance.MoveToCenter();
						}
					}
				}
		ignore_toggle = false;
}

void ToggleHideNow() {
	// Snaps the state to 0 without moving the transform, since Update moves it only while the two
	// differ.
	slide_x = slide_target = 0;
}
}
