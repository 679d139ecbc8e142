/*
 * Drives a print-ordering menu as a state machine stepped in Update: timed "goto" states move the
 * camera pivot and GUI camera, then queue delayed show, hide and unlock events that
 * HandleMenuEvents fires on later frames. Button presses and print_shop callbacks start new
 * transitions by resetting sequence_timer and setting sequence, blocking buttons until an
 * UnlockButtons event clears the block. The model uploads once before the size/price page appears.
 * Prices are cached per size index as they arrive. Leaving runs a fade and then loads the
 * "Pottery" scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class PrintShopMenu : MonoBehaviour
{
	public enum eMenuSequence
	{
		gotoWelcome,
		Welcome,
		gotoNormal,
		Normal,
		gotoPrintShopSelect,
		PrintShopSelect,
		gotoModelUploading,
		ModelUploading,
		gotoManual,
		Manual,
		gotoTextureUploading,
		TextureUploading
	}

	public enum ePrintShop
	{
		Sculpteo,
		iMaterialize
	}

	/// <summary>
	/// Set in Awake, so the last enabled instance to wake is the one reachable statically.
	/// </summary>
	public static PrintShopMenu instance;

	public Camera GUICamera;

	public GameObject MainCameraPivot;

	public float PivotStartPos;

	public float PivotMidPos;

	public float PivotEndPos;

	/// <summary>
	/// Current world y of MainCameraPivot; SetPivotHeight applies it.
	/// </summary>
	private float height;

	/// <summary>
	/// Odd members are timed transitions that switch to the following resting state once
	/// sequence_timer crosses their threshold.
	/// </summary>
	private PrintShopMenu.eMenuSequence sequence;

	/// <summary>
	/// Advances at 0.8 of real time, so a threshold of 1 takes 1.25 s and 0.5 takes 0.625 s.
	/// </summary>
	private float sequence_timer;

	public AnimationCurve HeightEasing;

	public AnimationCurve ButtonEasing;

	public AnimationCurve PushButtonEasing;

	public GameObject ManualText;

	public GameObject ExitManual;

	public GameObject ExitManualToMenu;

	public GameObject ExitWelcomeButton;

	public GameObject HelpButton;

	public GameObject PrintButton;

	public GameObject Size0Button;

	public GameObject Size1Button;

	public GameObject Size2Button;

	public GameObject ExitButton;

	public GameObject ExitUploading;

	public GameObject ManualButton;

	public GameObject Uploading;

	public GameObject UploadingProgress;

	public TextMesh UploadingText;

	public GameObject PrintText;

	public GameObject PrintSculpteo;

	public GameObject PrintiMaterialize;

	public GameObject SizeGlowIcon1;

	public GameObject SizeGlowIcon2;

	public GameObject SizeGlowIcon3;

	public GameObject PriceRamka;

	public TextMesh PriceText;

	public Linijka MiaraWysokosci;

	/// <summary>
	/// Passed to the ruler's Show message when the setup page opens.
	/// </summary>
	[HideInInspector]
	public float DzbanekHeight;

	/// <summary>
	/// Current displayed scale of Dzbanek, eased toward print_scales[print_scale_id] each frame.
	/// </summary>
	private float print_scale_object;

	/// <summary>
	/// Field of view the main camera eases toward; landscape screens aim 10 degrees lower.
	/// </summary>
	private float fov_target;

	/// <summary>
	/// Set whenever a transition starts and cleared only by a queued UnlockButtons event.
	/// </summary>
	public bool ButtonsBlocked;

	public GameObject Dzbanek;

	[HideInInspector]
	public int ornament_id;

	public Bounds DzbanekBounds;

	public PrintShop print_shop;

	/// <summary>
	/// Filled in Start from every IconGlueMaster in the scene; MoveGUICamera relies on it being
	/// set.
	/// </summary>
	private IconGlueMaster[] GlueMasters;

	public MenuPage ManualPage;

	public MenuPage SetupPage;

	public MenuPage UploadingPage;

	public MenuPage WelcomePage;

	/// <summary>
	/// Pending delayed actions; each is removed once its delay runs out and it fires.
	/// </summary>
	private System.Collections.Generic.List<MenuEvent> events = new System.Collections.Generic.List<MenuEvent>();

	/// <summary>
	/// Each entry is drawn as a label in OnGUI.
	/// </summary>
	private System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Indexed by print_scale_id; the values match the heights sent to the ruler and the sizes
	/// priced for buttons 0 to 2.
	/// </summary>
	private float[] print_scales = new float[]
	{
		0.5f,
		1f,
		1.5f
	};

	private int print_scale_id = 1;

	/// <summary>
	/// Price cache by size index; an empty slot means the price still has to be requested.
	/// </summary>
	private string[] prices = new string[3];

	/// <summary>
	/// Shared by all sizes and taken from the latest successful price reply.
	/// </summary>
	private string currency = string.Empty;

	public GameObject Fader;

	/// <summary>
	/// Set once the model upload succeeds, so leaving the help page goes straight to the setup page
	/// instead of uploading again.
	/// </summary>
	private bool model_sent;

	/// <summary>
	/// Lets the extra exit-to-menu control appear only the first time the help page opens.
	/// </summary>
	private bool first_time_help = true;

	private void Awake()
	{
		PrintShopMenu.instance = this;
	}

	private void Start()
	{
		// Places the pivot at its start height before the first frame so the opening ease begins
		// from there.
		this.height = this.PivotStartPos;
		this.SetPivotHeight();
		this.sequence_timer = 0f;
		this.sequence = PrintShopMenu.eMenuSequence.gotoWelcome;
		this.print_scale_id = 1;
		this.print_scale_object = 1f;
		this.ButtonsBlocked = true;
		this.fov_target = 40f;
		// Must run before MoveGUICamera below, which disables every glue master in this array.
		UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType(typeof(IconGlueMaster));
		this.GlueMasters = (IconGlueMaster[])array;
		this.MoveGUICamera(this.ManualPage);
		this.events.Add(new MenuEvent(this.SizeGlowIcon1, 0f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.SizeGlowIcon3, 0f, eEventType.Hide));
		// Shows the placeholder until a real price arrives.
		this.SetPrice("---", string.Empty);
	}

	private void OnEnable()
	{
		// Subscriptions mirror OnDisable; a delegate built from the same method and target
		// compares equal, so the removals there detach these.
		this.print_shop.onUploadModelSuccessful += new Action(this.onUploadModelSuccessful);
		this.print_shop.onUploadModelFailed += new Action(this.onUploadFailed);
		this.print_shop.onUploadTextureSuccessful += new Action(this.onUploadTextureSuccessful);
		this.print_shop.onUploadTextureFailed += new Action(this.onUploadFailed);
		this.print_shop.onPriceRecived += new Action<string>(this.onPriceRecived);
	}

	private void OnDisable()
	{
		this.print_shop.onUploadModelSuccessful -= new Action(this.onUploadModelSuccessful);
		this.print_shop.onUploadModelFailed -= new Action(this.onUploadFailed);
		this.print_shop.onUploadTextureSuccessful -= new Action(this.onUploadTextureSuccessful);
		this.print_shop.onUploadTextureFailed -= new Action(this.onUploadFailed);
		this.print_shop.onPriceRecived -= new Action<string>(this.onPriceRecived);
	}

	private void Update()
	{
		this.HandleMenuEvents();
		// Eases the object scale by 10% of the remaining gap per frame and stops once within 0.01
		// of the target.
		if (Mathf.Abs(this.print_scale_object - this.print_scales[this.print_scale_id]) > 0.01f)
		{
			this.print_scale_object = Mathf.Lerp(this.print_scale_object, this.print_scales[this.print_scale_id], 0.1f);
			this.Dzbanek.transform.localScale = Vector3.one * this.print_scale_object;
			if (this.print_scale_object > 1f)
			{
				// Maps scales 1 to 1.5 onto 40 to 60 degrees; for example, scale 1.25 gives 40 +
				// 0.5 * 20 = 50. The target is only changed here, when the scale is above 1.
				this.fov_target = 40f + Mathf.InverseLerp(1f, 1.5f, this.print_scale_object) * 20f;
			}
		}
		if (Screen.width > Screen.height)
		{
			Camera.main.fov = Mathf.Lerp(Camera.main.fov, this.fov_target - 10f, 0.1f);
		}
		else
		{
			Camera.main.fov = Mathf.Lerp(Camera.main.fov, this.fov_target, 0.1f);
		}
		// Transition branches return after switching state, so the timer is not advanced on that
		// frame and the next state starts from 0.
		if (this.sequence == PrintShopMenu.eMenuSequence.gotoWelcome)
		{
			if (this.sequence_timer >= 1f)
			{
				this.sequence_timer = 0f;
				this.sequence = PrintShopMenu.eMenuSequence.gotoManual;
				return;
			}
			else
			{
				// Raises the pivot from PivotStartPos to PivotEndPos along HeightEasing while the
				// timer goes from 0 to 1.
				this.height = Mathf.Lerp(this.PivotStartPos, this.PivotEndPos, this.HeightEasing.Evaluate(this.sequence_timer));
				this.SetPivotHeight();
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.gotoManual)
		{
			if (this.sequence_timer >= 0.5f)
			{
				this.sequence_timer = 0f;
				this.MoveGUICamera(this.ManualPage);
				this.sequence = PrintShopMenu.eMenuSequence.Manual;
				this.events.Add(new MenuEvent(this.ManualText, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.ExitManual, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(base.gameObject, 0.3f, eEventType.UnlockButtons));
				if (this.first_time_help)
				{
					this.events.Add(new MenuEvent(this.ExitManualToMenu, 0.2f, eEventType.Show));
					this.first_time_help = false;
				}
				return;
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.Manual)
		{
			// Escape on the help page acts like its exit button.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				this.OnButtonPushed(Buttons.ExitWelcomePRINT);
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.Normal || this.sequence == PrintShopMenu.eMenuSequence.ModelUploading)
		{
			// Escape on the setup or uploading page leaves the menu entirely.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				this.OnButtonPushed(Buttons.ExitPrintingPRINT);
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.gotoNormal)
		{
			if (this.sequence_timer >= 0.5f)
			{
				this.sequence_timer = 0f;
				this.sequence = PrintShopMenu.eMenuSequence.Normal;
				this.MoveGUICamera(this.SetupPage);
				this.events.Add(new MenuEvent(this.Size0Button, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.Size1Button, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.Size2Button, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.PriceRamka, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.ManualButton, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.PrintButton, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.ExitButton, 0.2f, eEventType.Show));
				// The ruler receives DzbanekHeight with its Show message when this event fires.
				this.events.Add(new MenuEvent(this.MiaraWysokosci.gameObject, 0f, eEventType.ShowRuler));
				this.events.Add(new MenuEvent(base.gameObject, 0.3f, eEventType.UnlockButtons));
				return;
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.gotoTextureUploading)
		{
			if (this.sequence_timer >= 1f)
			{
				this.sequence_timer = 0f;
				this.sequence = PrintShopMenu.eMenuSequence.TextureUploading;
				this.MoveGUICamera(this.UploadingPage);
				this.events.Add(new MenuEvent(this.Uploading, 0.1f, eEventType.Show));
				this.events.Add(new MenuEvent(this.UploadingProgress, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.ExitUploading, 0.1f, eEventType.Show));
				this.events.Add(new MenuEvent(base.gameObject, 0.3f, eEventType.UnlockButtons));
				this.UploadingText.text = string.Empty;
				// The upload is started only after the uploading page is in place; success leaves
				// the menu through onUploadTextureSuccessful.
				this.print_shop.UploadTexture();
				return;
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.gotoPrintShopSelect)
		{
			if (this.sequence_timer >= 1f)
			{
				this.sequence_timer = 0f;
				this.sequence = PrintShopMenu.eMenuSequence.PrintShopSelect;
				this.events.Add(new MenuEvent(this.PrintText, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.PrintSculpteo, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(this.PrintiMaterialize, 0.2f, eEventType.Show));
				this.events.Add(new MenuEvent(base.gameObject, 0.3f, eEventType.UnlockButtons));
				return;
			}
		}
		else if (this.sequence == PrintShopMenu.eMenuSequence.gotoModelUploading && this.sequence_timer >= 1f)
		{
			this.sequence_timer = 0f;
			this.MoveGUICamera(this.UploadingPage);
			this.sequence = PrintShopMenu.eMenuSequence.ModelUploading;
			this.events.Add(new MenuEvent(this.Uploading, 0.1f, eEventType.Show));
			this.events.Add(new MenuEvent(this.UploadingProgress, 0.2f, eEventType.Show));
			this.events.Add(new MenuEvent(this.ExitUploading, 0.1f, eEventType.Show));
			this.UploadingText.text = string.Empty;
			// Unlike the other transitions, no UnlockButtons event is queued here; success hands
			// control to onUploadModelSuccessful.
			this.StartModelUpload();
			return;
		}
		this.sequence_timer += Time.deltaTime * 0.8f;
	}

	private void HandleMenuEvents()
	{
		if (this.events.Count > 0)
		{
			// Walks backwards so RemoveAt does not shift entries that are still to be visited.
			for (int i = this.events.Count - 1; i >= 0; i--)
			{
				// Delays count down in real seconds; an event queued with 0 fires on the next
				// call.
				this.events[i].delay -= Time.deltaTime;
				if (this.events[i].delay <= 0f)
				{
					if (this.events[i].type == eEventType.Show)
					{
						this.events[i].target.SetActiveRecursively(true);
						this.events[i].target.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
						this.events.RemoveAt(i);
					}
					else if (this.events[i].type == eEventType.Hide)
					{
						this.events[i].target.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
						this.events.RemoveAt(i);
					}
					else if (this.events[i].type == eEventType.ShowRuler)
					{
						this.events[i].target.SendMessage("Show", this.DzbanekHeight, SendMessageOptions.DontRequireReceiver);
						this.events.RemoveAt(i);
					}
					else if (this.events[i].type == eEventType.Move)
					{
						PopupElement component = this.events[i].target.GetComponent<PopupElement>();
						if (component != null)
						{
							component.Move(this.events[i].vector);
						}
						this.events.RemoveAt(i);
					}
					else if (this.events[i].type == eEventType.UnlockButtons)
					{
						this.ButtonsBlocked = false;
						this.events.RemoveAt(i);
					}
				}
			}
		}
	}

	private void SetPivotHeight()
	{
		Vector3 zero = Vector3.zero;
		zero.y = this.height;
		// Only y is kept; the pivot is placed at x = 0 and z = 0.
		this.MainCameraPivot.transform.position = zero;
	}

	/// <summary>
	/// Each button id is checked in turn; the size and help handlers return early while a price
	/// request is in flight.
	/// </summary>
	public void OnButtonPushed(Buttons button_id)
	{
		if (button_id == Buttons.ExitPrintingPRINT)
		{
			this.ExitToGame();
		}
		if (button_id == Buttons.FAQPRINT)
		{
			EtceteraBinding.showWebPage("http://www.game-help.example/help/pot-shop", true);
		}
		if (button_id == Buttons.ExitWelcomePRINT)
		{
			this.events.Add(new MenuEvent(this.ExitManual, 0.01f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.ManualText, 0.1f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.ExitManualToMenu, 0f, eEventType.Hide));
			this.sequence_timer = 0f;
			// If the model is already uploaded, go to the setup page; otherwise upload it first.
			if (this.model_sent)
			{
				this.sequence = PrintShopMenu.eMenuSequence.gotoNormal;
			}
			else
			{
				this.sequence = PrintShopMenu.eMenuSequence.gotoModelUploading;
			}
			this.ButtonsBlocked = true;
		}
		if (button_id == Buttons.PrintPRINT)
		{
			this.HideManualPage();
			this.sequence_timer = 0f;
			this.sequence = PrintShopMenu.eMenuSequence.gotoTextureUploading;
			this.ButtonsBlocked = true;
		}
		if (button_id == Buttons.SculpteoPrintPRINT)
		{
			this.events.Add(new MenuEvent(this.PrintText, 0f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.PrintSculpteo, 0.1f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.PrintiMaterialize, 0.2f, eEventType.Hide));
			this.sequence_timer = 0f;
			this.sequence = PrintShopMenu.eMenuSequence.gotoModelUploading;
			this.ButtonsBlocked = true;
		}
		if (button_id == Buttons.Size0PRINT)
		{
			// Ignored while a price is loading, because the reply is stored under whichever size
			// is selected when it arrives.
			if (this.print_shop.price_loader)
			{
				return;
			}
			this.MiaraWysokosci.ChangeHeight(0.5f);
			this.events.Add(new MenuEvent(this.SizeGlowIcon1, 0.1f, eEventType.Show));
			this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.SizeGlowIcon3, 0f, eEventType.Hide));
			this.print_shop.UpdateSize(0);
			this.print_scale_id = 0;
			// Uses the cached price if this size has one; otherwise requests it and shows the
			// placeholder until onPriceRecived fills it in.
			if (string.IsNullOrEmpty(this.prices[this.print_scale_id]))
			{
				this.print_shop.GetPrice(0.5f);
				this.SetPrice("---", string.Empty);
			}
			else
			{
				this.SetPrice(this.prices[this.print_scale_id], this.currency);
			}
		}
		if (button_id == Buttons.Size1PRINT)
		{
			if (this.print_shop.price_loader)
			{
				return;
			}
			this.MiaraWysokosci.ChangeHeight(1f);
			this.events.Add(new MenuEvent(this.SizeGlowIcon1, 0f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0.1f, eEventType.Show));
			this.events.Add(new MenuEvent(this.SizeGlowIcon3, 0f, eEventType.Hide));
			this.print_shop.UpdateSize(1);
			this.print_scale_id = 1;
			if (string.IsNullOrEmpty(this.prices[this.print_scale_id]))
			{
				this.print_shop.GetPrice(1f);
				this.SetPrice("---", string.Empty);
			}
			else
			{
				this.SetPrice(this.prices[this.print_scale_id], this.currency);
			}
		}
		if (button_id == Buttons.Size2PRINT)
		{
			if (this.print_shop.price_loader)
			{
				return;
			}
			this.MiaraWysokosci.ChangeHeight(1.5f);
			this.events.Add(new MenuEvent(this.SizeGlowIcon1, 0f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0f, eEventType.Hide));
			this.events.Add(new MenuEvent(this.SizeGlowIcon3, 0.1f, eEventType.Show));
			this.print_shop.UpdateSize(2);
			this.print_scale_id = 2;
			if (string.IsNullOrEmpty(this.prices[this.print_scale_id]))
			{
				this.print_shop.GetPrice(1.5f);
				this.SetPrice("---", string.Empty);
			}
			else
			{
				this.SetPrice(this.prices[this.print_scale_id], this.currency);
			}
		}
		if (button_id == Buttons.ManualPRINT)
		{
			// Help also switches to size 1, so it too waits for a price request in flight.
			if (this.print_shop.price_loader)
			{
				return;
			}
			this.HideManualPage();
			this.MiaraWysokosci.ChangeHeight(1f);
			this.print_shop.UpdateSize(1);
			this.print_scale_id = 1;
			this.sequence_timer = 0f;
			this.sequence = PrintShopMenu.eMenuSequence.gotoManual;
			this.ButtonsBlocked = true;
			if (string.IsNullOrEmpty(this.prices[this.print_scale_id]))
			{
				this.print_shop.GetPrice(this.print_scale_id);
				this.SetPrice("---", string.Empty);
			}
			else
			{
				this.SetPrice(this.prices[this.print_scale_id], this.currency);
			}
		}
		if (button_id == Buttons.ShowHelpPRINT)
		{
			Application.OpenURL("http://www.game-help.example/help/pot-shop");
		}
	}

	/// <summary>
	/// Hides the progress display and moves to the setup page after the usual 0.5 timer threshold.
	/// </summary>
	private void onUploadModelSuccessful()
	{
		this.events.Add(new MenuEvent(this.Uploading, 0f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.UploadingProgress, 0f, eEventType.Hide));
		this.model_sent = true;
		this.sequence_timer = 0f;
		this.sequence = PrintShopMenu.eMenuSequence.gotoNormal;
	}

	private void onUploadTextureSuccessful()
	{
		this.ExitToGame();
	}

	private void onUploadFailed()
	{
	}

	/// <summary>
	/// Expects a JSON object whose body holds both price.total_cost_raw and currency. If any level
	/// is missing or the string is empty, FatalError is called and the cache is left as it was.
	/// </summary>
	private void onPriceRecived(string json)
	{
		bool flag = true;
		if (!string.IsNullOrEmpty(json))
		{
			Hashtable hashtable = (Hashtable)MiniJSON.jsonDecode(json);
			if (hashtable != null && hashtable.ContainsKey("body"))
			{
				Hashtable hashtable2 = (Hashtable)hashtable["body"];
				if (hashtable2 != null && hashtable2.ContainsKey("price"))
				{
					Hashtable hashtable3 = (Hashtable)hashtable2["price"];
					if (hashtable3 != null && hashtable3.ContainsKey("total_cost_raw") && hashtable2.ContainsKey("currency"))
					{
						// Stored under the size selected now, which the size buttons keep
						// unchanged while price_loader is set.
						this.prices[this.print_scale_id] = hashtable3["total_cost_raw"].ToString();
						this.currency = hashtable2["currency"].ToString();
						this.SetPrice(this.prices[this.print_scale_id], this.currency);
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			this.FatalError();
		}
	}

	/// <summary>
	/// Queues hiding of the setup page's controls, all with the same 0.1 s delay.
	/// </summary>
	private void HideManualPage()
	{
		this.events.Add(new MenuEvent(this.PrintButton, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.Size0Button, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.Size1Button, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.Size2Button, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.SizeGlowIcon1, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.SizeGlowIcon2, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.SizeGlowIcon3, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.ExitButton, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.ManualButton, 0.1f, eEventType.Hide));
		this.events.Add(new MenuEvent(this.PriceRamka, 0.1f, eEventType.Hide));
	}

	private void StartModelUpload()
	{
		// The ornament id must be set before the upload call so the upload can use it.
		this.print_shop.SetOrnamentID(this.ornament_id);
		this.print_shop.UploadModel();
	}

	/// <summary>
	/// Only the target page's glue master is left updating, and the GUI camera moves over the page
	/// in x and y while keeping its depth. The target must have an IconGlueMaster component.
	/// </summary>
	public void MoveGUICamera(MenuPage target)
	{
		if (Application.isPlaying)
		{
			// In play mode every glue master collected in Start is switched off first.
			for (int i = 0; i != this.GlueMasters.Length; i++)
			{
				this.GlueMasters[i].UpdateMe = false;
			}
		}
		IconGlueMaster component = target.GetComponent<IconGlueMaster>();
		component.UpdateMe = true;
		Vector3 position = this.GUICamera.transform.position;
		position.x = target.transform.position.x;
		position.y = target.transform.position.y;
		this.GUICamera.transform.position = position;
	}

	/// <summary>
	/// Blocks input, records a preference flag, fades Fader to opaque black over 0.4 s and loads
	/// the next scene 0.6 s later, after the fade has finished.
	/// </summary>
	public void ExitToGame()
	{
		this.ButtonsBlocked = true;
		PlayerPrefs.SetInt("Start In Collection", 1);
		GoKitTweenExtensions.colorTo(this.Fader.transform.renderer.material, 0.4f, new Color(0f, 0f, 0f, 1f), GoMaterialColorType.Color);
		Go.to(this.Fader.transform, 0.4f, new GoTweenConfig().materialColor(new Color(0f, 0f, 0f, 1f), GoMaterialColorType.Color, false).setEaseType(GoEaseType.Linear));
		base.Invoke("_ExitToGame", 0.6f);
	}

	private void SetPrice(string price, string currency)
	{
		// The rich-text size tag shows the currency at a fixed size of 44 after the price.
		this.PriceText.text = price + " <size=44>" + currency + "</size>";
	}

	private void FatalError()
	{
	}

	private void _ExitToGame()
	{
		Application.LoadLevel("Pottery");
	}

	/// <summary>
	/// Stacks log entries down the screen at y = 10, 90, 170 and so on, 80 pixels apart.
	/// </summary>
	private void OnGUI()
	{
		int num = 10;
		for (int i = 0; i != this.log.Count; i++)
		{
			GUI.Label(new Rect(10f, (float)num, 300f, 70f), this.log[i]);
			num += 80;
		}
	}
}
