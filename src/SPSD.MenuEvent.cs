using UnityEngine;

public class MenuEvent
{
	public GameObject target;							// GameObject that sent the message
	public float delay;								// delay for the event (starting from the moment it must execute)
	public eEventType type;							// type of event
	public Vector3 vector;							// optional vector if event type is POSITION
	
	public MenuEvent(GameObject target, float delay, eEventType type)
	{
		this.target = target;
		this.delay = delay;
		this.type = type;
	}
	
	/// <summary>
	/// Used for POSITION events; the other constructor leaves vector at zero.
	/// </summary>
	public MenuEvent(GameObject target, float delay, Vector3 vec, eEventType type)
	{
		this.target = target;
		this.delay = delay;
		this.type = type;
		this.vector = vec;
	}
}
