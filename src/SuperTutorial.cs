using UnityEngine;

/// <summary>
/// Flashes the Hint object until the modelling tutorial is done; an open sliding button pauses it.
/// </summary>
public class SuperTutorial : MonoBehaviour
{
	public static SuperTutorial instance;

	public GameObject Hint;

	bool done;
	bool flashing = true;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		done = SaveGame.TutorialState >= (int)TutorialState.Done;
	}

	void Update()
	{
		Hint.SetActive(!done && flashing && Mathf.Sin(Time.time * 6f) > 0f);
	}

	public void ReportButton(Buttons button_id)
	{
		if (button_id == Buttons.TutorialDone)
		{
			done = true;
		}
	}

	public void ToggleFlashing(bool flag)
	{
		flashing = flag;
	}
}
