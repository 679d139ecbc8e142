/*
 * Shows the outcome of a community upload: GameMenu's success delegate shows the OK text and the
 * go-to button, and the error delegate shows the failure text instead.
 */
using UnityEngine;

/// <summary>
/// Comunity send success page.
/// 
/// </summary>
public class ComunitySendSuccessPage : MonoBehaviour {

	public GameObject OkText;
	public GameObject FailedText;
	public GameObject GoToButton;
	
	void Awake()
	{

	}
	
	void OnEnable()
	{
		// Handlers are attached only while the page is enabled, so a result raised while it is
		// disabled never reaches it.
		GameMenu.onComunitySendSuccess += OnComunitySendSuccessEvent;
		GameMenu.onComunitySendError += OnComunitySendErrorEvent;
	}

	void OnDisable()
	{
		GameMenu.onComunitySendSuccess -= OnComunitySendSuccessEvent;
		GameMenu.onComunitySendError -= OnComunitySendErrorEvent;
	}
	
	void Start () {
	
	}
	
	private void OnComunitySendSuccessEvent()
	{
		GoToButton.SetActive(true);
		OkText.SetActive(true);
		FailedText.SetActive(false);
	}
	
	private void OnComunitySendErrorEvent()
	{
		GoToButton.SetActive(false);
		OkText.SetActive(false);
		FailedText.SetActive(true);
	}
	
	void Update () {
	
	}
}
