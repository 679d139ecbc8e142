using UnityEngine;

/// <summary>
/// The kiln: fires for a few seconds after StartBurning, then shows the BurnDone button.
/// </summary>
public class Burn : MonoBehaviour
{
	public GameObject NormalFX;
	public GameObject BurnDoneButton;
	
	float czas_wypalania;
	
	void StartBurning()
	{
		czas_wypalania = 3f;
		BurnDoneButton.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if (czas_wypalania <= 0) return;
		
		czas_wypalania -= Time.deltaTime;
		// Kept on every frame while firing: the Burn button switches the effect off on release.
		NormalFX.SetActiveRecursively(czas_wypalania > 0);
		if (czas_wypalania <= 0)
		{
			BurnDoneButton.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Starts the fire where the Burn button was touched.
	/// </summary>
	public void StartFire(Vector3 pozycja)
	{
		Vector3 p = GameMenu.instance.GUICamera.ScreenToWorldPoint(pozycja);
		p.z = NormalFX.transform.position.z;
		NormalFX.transform.position = p;
		NormalFX.SetActiveRecursively(true);
	}
}
