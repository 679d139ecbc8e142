/*
 * Plays a one-time gallery tutorial in which an animated hand drives the gallery camera. Each
 * animation clip ends with an event that calls the next HandMotionNEnd method, which presses or
 * releases the finger and starts the following clip. While the finger is pressed, Update turns the
 * hand's movement between frames into the camera's mouse_delta. After the last clip the object is
 * deactivated.
 */
using UnityEngine;

public class Hand : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it holds the most recently awakened Hand.
    /// </summary>
    public static Hand instance;
    
    public GameObject touchPoint;
    public Texture2D finger1;
    public Texture2D finger2;
    public bool touched;
    private Vector3 pressPoint;
    public GalleryCameraControl camCotrl;
    public float speed = 10;
	// Use this for initialization

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Runs only when both the tutorial counter is below 4 and the GalleryTutorial preference
        // is still 0. Both are then written, so the tutorial does not start again on a later run.
        if (SaveGame.TutorialState < 4 && PlayerPrefs.GetInt("GalleryTutorial",0) == 0)
        {
            release();
            SaveGame.TutorialState = 4;
            PlayerPrefs.SetInt("GalleryTutorial", 1);
            animation.Play("HandMotion0");
        }
        else
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    void HandMotion0End()
    {
        press();
        animation.Play("HandMotion1");
    }
    void HandMotion1End()
    {
        press();
        animation.Play("HandMotion2");
    }
    void HandMotion2End()
    {
        release();
        animation.Play("HandMotion3");
    }
    void HandMotion3End()
    {
        gameObject.SetActiveRecursively(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (touched == true)
        {
            // Delta between this frame and the last: moving 0.02 units with speed 10 gives a
            // camera delta of 0.2. pressPoint is then advanced so the movement is not counted
            // twice.
            Vector3 delt = this.transform.localPosition - pressPoint;
            camCotrl.mouse_delta = delt*speed;
            pressPoint = this.transform.localPosition;
        }
        else
        {
            camCotrl.mouse_delta = Vector3.zero;
        }
    }


    void press()
    {
        touched = true;
        // Resets the reference point so the first frame after a press yields a zero delta instead
        // of a jump.
        pressPoint = this.transform.localPosition;
        touchPoint.SetActiveRecursively(true);
        renderer.material.SetTexture("_MainTex",finger2);
    }

    void release()
    {
        touched = false;

        touchPoint.SetActiveRecursively(false);
        renderer.material.SetTexture("_MainTex",finger1);
    }
}
