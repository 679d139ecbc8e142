/*
 * Turns the left mouse button into a touch-like list rebuilt every frame, so touch-style code can
 * run with a mouse. Update clears the shared static list and adds Began, Stationary or Ended
 * entries; the static queries read one entry by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Input3 : MonoBehaviour {
	
    [Serializable]
    public struct sTouch {
        public Vector3 position;
        public TouchPhase phase;
    }
    
    public static List<sTouch> touches  = new List<sTouch>();
	
    // Update is called once per frame
    void Update () {
		
        // Other scripts see this frame's list only if this Update runs before theirs.
        touches.Clear();
		
        // Reports Stationary only once the button is held past its press frame; Began and Ended
        // can both be added in one frame, giving two entries.
        if ( Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) ) {
            sTouch touch = new sTouch();
            touch.position = Input.mousePosition;
            touch.phase = TouchPhase.Stationary;
            touches.Add(touch);
        }
		
        if ( Input.GetMouseButtonDown(0) ) {
            sTouch touch = new sTouch();
            touch.position = Input.mousePosition;
            touch.phase = TouchPhase.Began;
            touches.Add(touch);
        }
		
        if ( Input.GetMouseButtonUp(0) ) {
            sTouch touch = new sTouch();
            touch.position = Input.mousePosition;
            touch.phase = TouchPhase.Ended;
            touches.Add(touch);
        }
    }
    
	
    /// <summary>
    /// An out-of-range index returns false; Canceled and Moved are accepted here but never produced
    /// by Update.
    /// </summary>
    public static bool ButtonUp(int i){
        if ( i < touches.Count ) {
            if ( touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled )
                return true;
        }
        return false;
    }
    public static bool ButtonDown(int i){
        if ( i < touches.Count ) {
            if ( touches[i].phase == TouchPhase.Began )
                return true;
        }
        return false;
    }
    
    public static bool Button(int i){
        if ( i < touches.Count ) {
            if ( touches[i].phase == TouchPhase.Stationary || touches[i].phase == TouchPhase.Moved )
                return true;
        }
        return false;
    }
}
