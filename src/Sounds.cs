using UnityEngine;

/// <summary>
/// Sound effects; they are switched off while SaveGame.SoundONOFF is 0.
/// </summary>
public class Sounds : MonoBehaviour
{
	public static Sounds instance;

	public AudioSource Sell;
	public AudioSource Sold;
	public AudioSource FireingStart;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		SaveGame.onSoundONOFF += UpdateSound;
		UpdateSound();
	}

	void OnDisable()
	{
		SaveGame.onSoundONOFF -= UpdateSound;
	}

	void UpdateSound()
	{
		Sell.enabled = Sold.enabled = FireingStart.enabled = SaveGame.SoundONOFF == 1;
	}
}
