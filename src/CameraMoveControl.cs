using UnityEngine;

/// <summary>
/// Moves the main camera close to the pot (Wlot) or away from it (Wylot).
/// </summary>
public class CameraMoveControl : MonoBehaviour
{
	public Vector3 PozycjaWlot;
	public Vector3 PozycjaWylot;
	
	Vector3 cel;
	
	void Start()
	{
		cel = transform.position;
	}
	
	void Update()
	{
		transform.position = Vector3.Lerp(transform.position, cel, 0.1f);
	}
	
	public void Wlot()
	{
		cel = PozycjaWlot;
	}
	
	public void Wylot()
	{
		cel = PozycjaWylot;
	}
	
	public void WlotInstant()
	{
		Wlot();
		transform.position = cel;
	}
	
	public void WylotInstant()
	{
		Wylot();
		transform.position = cel;
	}
}
