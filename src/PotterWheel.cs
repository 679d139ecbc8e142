/*
 * Spins ElementObracany each frame at a speed that eases toward PredkoscObrotuTarget times
 * Mnoznik. It also watches Mnoznik for a twist: a drop below -40 followed by a rise above 0 counts
 * as one twist. Three twists, each finished within 120 frames of the one before, submit an
 * achievement when not in demo mode.
 */
using UnityEngine;

public class PotterWheel : MonoBehaviour {
	public static PotterWheel instance;
	float PredkoscObrotu;
	private float PredkoscObrotuTarget = 1;
	public GameObject ElementObracany;
	public float Mnoznik;
	
	bool ornament_mode;
	
	private TwistState  State;
	private int TwistCounter;
	private int FrameCounter;
	
	void Awake()
	{
		if (instance != null)Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;	
	}
	
	void Update () {
		// When the 120-frame window runs out the count returns to zero, so slow twists never add
		// up.
		if (FrameCounter>0) FrameCounter--;
		else TwistCounter = 0;
		
		switch (State)
		{
			case TwistState.waitingForTwist:
				if (Mnoznik<-40) State = TwistState.waitingForStop;
			break;
			
			case TwistState.waitingForStop:
				if (Mnoznik>0) {
				  State = TwistState.waitingForTwist;
				  TwistCounter++;
				  if (TwistCounter==3 && !SaveGame.instance.Demo)
				  {
					 TwistCounter= 0;
					 GameCenterObject.instance.SubmitAchievement("LCP_S04");
				  }
				  FrameCounter = 120;
				}
			break;
		}
		
		// Closes 10% of the remaining gap each frame: from 0 toward 10 it goes 1, 1.9, 2.71. The
		// factor 35 turns the result into degrees per second.
		PredkoscObrotu = Mathf.Lerp(PredkoscObrotu , PredkoscObrotuTarget * Mnoznik, 0.1f);
		ElementObracany.transform.Rotate(Vector3.up,PredkoscObrotu*35*Time.deltaTime);
	}
	
	public void setPredkoscObrotu(float predkosc)
	{
		PredkoscObrotuTarget = predkosc;
	}
	
	/// <summary>
	/// Reads the y Euler angle of this component's own transform, not of ElementObracany.
	/// </summary>
	public float getObrotAngle()
	{
		return this.transform.eulerAngles.y;
	}
	
	public void PodmienDzbanekKolekcja()
	{
		animation.Play();
		ornament_mode = false;
	}
	
	public void PodmienDzbanekOrnament()
	{
		animation.Play();
		ornament_mode = true;
	}
	
	/// <summary>
	/// Branches on whichever PodmienDzbanek method ran last; before either runs, ornament_mode is
	/// false and the collection pot is loaded.
	/// </summary>
	public void PodmianaDzbana()
	{	
		if (!ornament_mode)
		SaveGame.instance.LoadCollectionDzban();
		else
		Picker.instance.ChangeMesh();
	}
	
}
