/*
 * Shows a draggable, pinch-scalable photo frame holding a reference pot (`ordered`), taken from an
 * accepted quest or a photo email, and scores how closely the player's pot matches it. UpdatePhoto
 * loads `ordered`. While `activated`, Update rescores shape and paint and lights up to five stars
 * per score. SendOrder or SendQuestOrder sums one pass of both scores, writes reward and reply
 * state to SaveGame, removes the pot from the collection and sets `sending`. OrderSent, which
 * reads that sum, ends the round. Every frame, movePhotoFrame eases the frame toward `target`,
 * kept inside the visible area.
 */
using UnityEngine;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ArabicSupport;

public class OrderPreview : MonoBehaviour {
	
	private Camera GUICamera;
	public GameObject Photo;
	
	public GameObject Slider;
	
	
	public GameObject PhotoFrame;
	
	private Vector3 orginal_photo_pos;
	
	public bool activated;
	private DzbanekSave ordered;
	
	private Vector3 orginal_scale;
	private float scale;
	public float Progress;
	public bool order_sent;
	[HideInInspector]
	public bool sending;
	/// <summary>
	/// Running total of scores. It is reset only by the send methods, so Update keeps adding to it
	/// between sends. Only the value right after a reset and one shape plus one paint pass is used.
	/// </summary>
	private float full_podobienstwo;
	/// <summary>
	/// Snapshot of that single-pass total: shape scores up to 100 and paint up to 100, so it lies
	/// in 0..200 and the success threshold is 140.
	/// </summary>
	private float policzone_podobienstwo;
	
	public GameObject ProgressBarBox;
	public GameObject ProgressBar;
	
	
	
	public GameObject[] GwiazdkiKsztaltu;
	public GameObject[] GwiazdkiZnaczkow;
	
	public GameObject QuestPicture;
	
	
	private float delayed_mouse_down_timer;
	private bool delayed_mouse_down;
	
	//******************** Instance ********************//
	
	public static OrderPreview instance;
	
	private MenuSelector collection_selector;
	
	void Awake()
	{
		// A second instance logs an error and replaces the first, so the static field always
		// points to the newest one.
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
	}
	
	private RaycastHit mousePoint;
	private bool bigPhoto;
	
	private bool PictureFrameVisible;
	
	
	// Use this for initialization
	void Start () {
		
		// Caches the default textures so UpdatePhoto can restore them before choosing what to
		// show.
		org_photo_texture = Photo.renderer.material.GetTexture("_MainTex");
		org_photo_texture_alpha  = Photo.renderer.material.GetTexture("_AlphaTex");
		
		GUICamera = GameMenu.instance.GUICamera;
		scale = 1;
		
		activated = false;
		
		ProgressBarBox.SetActiveRecursively(false);
		
		sending =false;
		
		movePhotoFrame();
		
		// `target` starts wherever the first move step left the frame.
		target = PhotoFrame.transform.localPosition;
		
		
		
	}
	
	
	
	MenuState oldState;
	
	Vector3 grab_point;
	Vector3 grab_mouse_point;
	bool grab;
	bool grab_scale;
	Vector3 target;
	
	float photo_scale;
	float photo_scale_set;
	float touch_delta;
	float grab_touch_delta;
	Vector3 saved_pos;
	float saved_scale;
	
	public Action onSendOrder;
	public Action onOrderSent;
	
	// Update is called once per frame
	void Update () {
		
		Bounds rect = new Bounds(Vector3.zero, Vector3.zero);
		rect.SetMinMax(GUICamera.ScreenToWorldPoint(new Vector3(0,0,0)),GUICamera.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0)));
		
		
		movePhotoFrame();
		
		if (ordered!= null && activated)
		{
			// In create state 2, UpdatePaintPodobienstwo sets history_updated, so scoring stops
			// until that flag is false again. In state 1 it runs every frame.
			if (SaveGame.getCreateState() == 1 || (SaveGame.getCreateState() == 2 && !Picker.instance.getSave().history_updated))
			{
				UpdateShapePodobienstwo();
				UpdatePaintPodobienstwo();
				
			}
			
			
		}
		
		
		if (sending)
		{
			// Scrolls the bar texture: Progress 0 gives offset 1, and Progress 1 gives offset 0.
			ProgressBar.renderer.material.SetTextureOffset("_MainTex", new Vector2(1-Progress,0));
		}
		
		
		if (Mathf.Abs(photo_scale_set-photo_scale)>1.1754944e-38f)
		{
			// Eases the shown scale 10% per frame toward photo_scale. SmoothStep maps 0..1 onto a
			// frame scale of 1..2, so photo_scale 0.5 ends at 1.5.
			photo_scale_set = Mathf.Lerp(photo_scale_set, photo_scale, 0.1f);
			PhotoFrame.transform.localScale = Vector3.one*Mathf.SmoothStep(1.0f,2.0f,photo_scale_set);
		}
		
	}
	
	/// <summary>
	/// Counts lit stars in both rows. With the five per row that the update methods drive, 10 means
	/// both scores reached 90.
	/// </summary>
	public int getStartsNo()
	{
		int starts =0;
		for (int i =0; i<GwiazdkiKsztaltu.Length;i++)
		{
			if (GwiazdkiKsztaltu[i].active)
				starts++;
		}
		for (int i =0; i<GwiazdkiZnaczkow.Length;i++)
		{
			if (GwiazdkiZnaczkow[i].active)
				starts++;
		}
		
		return starts;
	}
	
	void UpdateShapeGwiazdki(int podobienstwo)
	{
		// Stars freeze while sending, so they keep the score of the pot being sent.
		if (sending) return;
		
		GwiazdkiKsztaltu[0].SetActiveRecursively(false);
		GwiazdkiKsztaltu[1].SetActiveRecursively(false);
		GwiazdkiKsztaltu[2].SetActiveRecursively(false);
		GwiazdkiKsztaltu[3].SetActiveRecursively(false);
		GwiazdkiKsztaltu[4].SetActiveRecursively(false);
		
		// Cumulative thresholds: a score of 74 lights the first three stars.
		if (podobienstwo >= 50)
			GwiazdkiKsztaltu[0].SetActiveRecursively(true);
		if (podobienstwo >= 60)
			GwiazdkiKsztaltu[1].SetActiveRecursively(true);
		if (podobienstwo >= 70)
			GwiazdkiKsztaltu[2].SetActiveRecursively(true);
		if (podobienstwo >= 80)
			GwiazdkiKsztaltu[3].SetActiveRecursively(true);
		if (podobienstwo >= 90)
			GwiazdkiKsztaltu[4].SetActiveRecursively(true);
	}
	
	void UpdatePaintGwiazdki(int podobienstwo)
	{
		if (sending) return;
		
		GwiazdkiZnaczkow[0].SetActiveRecursively(false);
		GwiazdkiZnaczkow[1].SetActiveRecursively(false);
		GwiazdkiZnaczkow[2].SetActiveRecursively(false);
		GwiazdkiZnaczkow[3].SetActiveRecursively(false);
		GwiazdkiZnaczkow[4].SetActiveRecursively(false);
		
		// Paint thresholds are 35/50/65/80/90, so a score of 66 lights three stars.
		if (podobienstwo >= 35)
			GwiazdkiZnaczkow[0].SetActiveRecursively(true);
		if (podobienstwo >= 50)
			GwiazdkiZnaczkow[1].SetActiveRecursively(true);
		if (podobienstwo >= 65)
			GwiazdkiZnaczkow[2].SetActiveRecursively(true);
		if (podobienstwo >= 80)
			GwiazdkiZnaczkow[3].SetActiveRecursively(true);
		if (podobienstwo >= 90)
			GwiazdkiZnaczkow[4].SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Error is half the height difference plus the summed control-point scale differences divided
	/// by 8. It is clamped to 0..1 and inverted to a percentage. For example, a height difference
	/// of 0.2 gives 0.1, and scale differences summing to 0.4 give 0.05, so the result is 85. Each
	/// call also adds to full_podobienstwo and redraws the stars.
	/// </summary>
	private int UpdateShapePodobienstwo()
	{
		if (ordered == null) return 0;
		
		float x =0;
		
		float f = 1;
		
		f = (Mathf.Abs(ordered.height - Picker.instance.height_control) ) *0.5f;
		
		
		// Indexes PunktyKontrolne by the reference's Skale indices, so the picker needs at least
		// that many control points.
		for (int i = 0; i != ordered.Skale.Length; i++)
		{
			x += Mathf.Abs(ordered.Skale[i].x - Picker.instance.PunktyKontrolne[i].localScale.x);
			
		}
		x = x / 8;
		
		
		x = Mathf.Clamp01(x + f);
		

		// The cast truncates: an error of 0.155 gives 84.5, which becomes 84.
		int podobienstwo = (int)(100-(x*100));
		
		DzbanekSave cur = Picker.instance.getSave();
		// Outside Gniecenie mode, a different ornament zeroes the shape score.
		if (Picker.instance.tool_mode != ToolMode.Gniecenie)
		{
			if(cur.ornament_id != ordered.ornament_id)
				podobienstwo = 0;
		}
		
		full_podobienstwo+=podobienstwo;
		
		UpdateShapeGwiazdki(podobienstwo);
		return podobienstwo;
	}
	
	

	
	/// <summary>
	/// Compares the 32 pattern slots and 32 colours with the reference. Each matching material adds
	/// 1/32. Colour similarity is 1 minus the mean RGBA distance. Both are rescaled by
	/// ordered.height and blended 69% pattern to 31% colour.
	/// </summary>
	private void UpdatePaintPodobienstwo()
	{
		if (ordered == null) return;
		
		float podobienstwo_wzorkow = 0;
		
		float podobienstwo_kolorow = 0;
		DzbanekSave save = Picker.instance.getSave();
						Color[] cur_farby = new Color[32];
		
		for (int i = 0; i!= 32;i++)
		{
			// Samples column 0 at every second row, rows 0..62, one colour per slot.
			cur_farby[i] = Picker.instance.TeksturaKolorow.GetPixel(0,i*2);
		}
		
		for (int i = 0; i != 32; i++)
		{
			int wzorek_gracza = save.save_wzorkow[i].material_id;
			int wzorek_zdj = ordered.save_wzorkow[i].material_id;
			
			if (wzorek_gracza == -1) wzorek_gracza = 200;
			if (wzorek_zdj == -1) wzorek_zdj = 200;
			
			if (wzorek_gracza == wzorek_zdj) podobienstwo_wzorkow+=0.03125f;
			
			podobienstwo_kolorow+= Vector4.Distance(cur_farby[i], ordered.save_farby[i]);
		}
		
		
		// Mean distance can exceed 1, which makes this negative. The clamp below floors it at 0.
		podobienstwo_kolorow = 1-(podobienstwo_kolorow/32);
		
		// Subtracts (1-height), then divides by height. With height 0.8, a pattern score of 0.9
		// becomes (0.9-0.2)/0.8 = 0.875. The result stays within 0..1.
		podobienstwo_wzorkow = Mathf.Clamp01(podobienstwo_wzorkow-(1-ordered.height))/ordered.height;
		podobienstwo_kolorow = Mathf.Clamp01(podobienstwo_kolorow-(1-ordered.height))/ordered.height;
		
		podobienstwo_wzorkow = podobienstwo_wzorkow * 0.69f+podobienstwo_kolorow*0.31f;
		
		
		// The stars use the rounded-up percentage, while the total gets the raw value.
		UpdatePaintGwiazdki(Mathf.CeilToInt(podobienstwo_wzorkow*100));
		full_podobienstwo += podobienstwo_wzorkow*100;
		
		// This flag stops the state-2 rescoring in Update.
		save.history_updated = true;
	}
	
	Texture org_photo_texture;
	Texture org_photo_texture_alpha;
	
	/// <summary>
	/// Resets to the default textures, then shows either the quest image with the cached quest pot,
	/// or the photo email's picture and alpha with the mail pot. Without a QuestsClient, only the
	/// reset happens. If `ordered` is null, the scoring methods return early.
	/// </summary>
	public void UpdatePhoto()
	{
		
		
		QuestPicture.SetActive(false);
		
		Photo.renderer.material.SetTexture("_MainTex", org_photo_texture);
		Photo.renderer.material.SetTexture("_AlphaTex", org_photo_texture_alpha);
		
		
		if (QuestsClient.singleton)
		{
			if (QuestsClient.singleton.isQuestAccepted())
			{
				QuestPicture.SetActive(true);
				
				QuestPicture.renderer.material.SetTexture("_MainTex", QuestsClient.singleton.getQuestImage(false));
				
				ordered = (DzbanekSave)SaveGame.GetObject("QuestCachedPot", typeof(DzbanekSave));
				UpdateShapePodobienstwo();
				UpdatePaintPodobienstwo();
				
				return;
			}
			else
			{
				Email email = getCurrentOrder();
				
				if (email.isPhoto)
				{
					email.SaveIt();
					
					Photo.renderer.material.SetTexture("_MainTex", (Texture2D)Resources.Load("_emails/"+email.PictureName));
					Photo.renderer.material.SetTexture("_AlphaTex", (Texture2D)Resources.Load("_emails/"+email.PictureName+"_a"));
					
					
					ordered = (DzbanekSave)SaveGame.GetObject("mail_save", typeof(DzbanekSave));
					if (ordered==null) 
					{
						print("mailowy dzbanek sie nie wczytal");
					}
					
					UpdateShapePodobienstwo();
					UpdatePaintPodobienstwo();
				}
			}
		}
	}
	
	Email getCurrentOrder()
	{
		// Clamps MaxMail into the mailbox range before fetching. This side effect is what the
		// activation checks later compare against ReadedMail.
		SaveGame.MaxMail = Mathf.Clamp(SaveGame.MaxMail, 0, Inventory.instance.mailbox.getMailsNo()-1);
		return Inventory.instance.mailbox.getCurrentMail();
	}
	
	/// <summary>
	/// Later checks override earlier ones: photo mail not yet replied with 1, then accepted quest
	/// (on), completed quest (off), and unread mail mismatch (off). If no rule fires, `activated`
	/// keeps its previous value.
	/// </summary>
	public void ActivateOrder()
	{
		
		
		if (getCurrentOrder().isPhoto)
		{
			if (SaveGame.isMailReplied != 1)
				activated = true;
		}
		
		if (QuestsClient.singleton)
		{
			if (QuestsClient.singleton.isQuestAccepted())
			{
				activated = true;
				
			}
			
			if (SaveGame.QuestActiveCompleted == 2)
			{
				activated = false;
				
			}
			
		}
		
		
		
		if (SaveGame.MaxMail != SaveGame.ReadedMail)
		{
			activated = false;
		}
	}
	
	public void HeightFix()
	{
		if (ordered == null) return;
		
		
		// The shape pass here also adds to full_podobienstwo and redraws the stars. The height
		// snaps only at a score of 90 or more.
		if (UpdateShapePodobienstwo()>=90)
		{
			Picker.instance.HeightFix(ordered.height);
		}
		
		
	}
	
	public void DeactivateOrder()
	{
		activated = false;
	}
	
	/// <summary>
	/// Same override order as ActivateOrder, but the mail rule is stricter. It requires
	/// isMailReplied 0, or -1 (a failed send recorded by OrderSent) on a reply mail.
	/// </summary>
	public void ActivateSendOrder()
	{
		if (getCurrentOrder().isPhoto)
		{
			if (SaveGame.isMailReplied == 0 || (SaveGame.isMailReplied == -1 && getCurrentOrder().isReply ))
				activated = true;
		}
		
		if (QuestsClient.singleton)
		{
			if (QuestsClient.singleton.isQuestAccepted())
			{
				activated = true;
				
			}
			
			if (SaveGame.QuestActiveCompleted == 2)
			{
				activated = false;
				
			}
			
		}
		
		if (SaveGame.MaxMail != SaveGame.ReadedMail)
		{
			activated = false;
		}
	}
	
	/// <summary>
	/// Applies ActivateSendOrder's rules to a local instead of `activated`, and also returns false
	/// once an order has been sent.
	/// </summary>
	public bool shouldBeActive()
	{
		bool ret = false;
		
		if (getCurrentOrder().isPhoto)
		{
			if (SaveGame.isMailReplied == 0 || (SaveGame.isMailReplied == -1 && getCurrentOrder().isReply ))
				ret =true;
		}
		
		if (QuestsClient.singleton)
		{
			if (QuestsClient.singleton.isQuestAccepted())
			{
				ret = true;
				
			}
			
			if (SaveGame.QuestActiveCompleted == 2)
			{
				ret = false;
				
			}
			
		}
		
		
		if (SaveGame.MaxMail != SaveGame.ReadedMail)
		{
			ret = false;
		}
		
		if (order_sent)
		{
			ret = false;
		}
		
		return ret;
	}
	
	public void UpdatePodobienswo()
	{
		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
	}
	
	public void SendQuestOrder()
	{
		if (onSendOrder != null)
			onSendOrder();
		
		animation.Stop();
		animation.Play("ProgressbarMail");
		ProgressBarBox.SetActiveRecursively(true);
		
		// Reset followed by one pass of each score, so the total is shape plus paint. For example,
		// 85 + 62 = 147 exceeds 140 and earns the reward.
		full_podobienstwo = 0;
		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
		
		policzone_podobienstwo = full_podobienstwo;
		
		
		if (policzone_podobienstwo>140)
		{
			QuestsClient.singleton.GiveReward();
			SaveGame.QuestNewReply = 1;
			SaveGame.QuestActiveCompleted = 2;
			// Random.Range with ints excludes the maximum, giving 0..99999.
			SaveGame.QuestReplyLos = UnityEngine.Random.Range(0,100000);
		}
		else
		{
			
			SaveGame.QuestActiveCompleted = 1;
			SaveGame.QuestNewReply = 1;
			SaveGame.QuestReplyLos = UnityEngine.Random.Range(0,100000);
		}
		
		SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
		
		
		// The selector entry is removed and reselected only if pots remain. OrderSent handles the
		// empty case by returning to the main menu.
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			
			collection_selector.getSelection().DeleteItem();
		}
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			collection_selector.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
			SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
			
			PotterWheel.instance.PodmienDzbanekKolekcja();
		}
		
		
		
		// Setting this freezes the stars and pulls the frame to the centre.
		sending = true;
	}
	
	public void SendOrder()
	{
		if (QuestsClient.singleton)
		{
			// A quest takes precedence over mail. SendQuestOrder fires onSendOrder itself.
			if (QuestsClient.singleton.isQuestAccepted())
			{
				SendQuestOrder();
				return;
			}
		}
		
		if (onSendOrder != null)
			onSendOrder();
		
		
		
		animation.Stop();
		animation.Play("ProgressbarMail");
		ProgressBarBox.SetActiveRecursively(true);
		
		full_podobienstwo = 0;
		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
		
		policzone_podobienstwo = full_podobienstwo;
		
		
		
		// Marks the reply as pending with 0 until OrderSent writes 1 or -1.
		SaveGame.ReplyEmail = 1;
		SaveGame.isMailReplied = 0;
		SaveGame.SentDzbaneksNo ++;
		
		if (policzone_podobienstwo >140)
		{
			SaveGame.changeKapucha(getCurrentOrder().KasaZaZamowienie);
		}
		
		SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
		
		
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			
			collection_selector.getSelection().DeleteItem();
		}
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			collection_selector.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
			SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
			
			PotterWheel.instance.PodmienDzbanekKolekcja();
		}
		
		
		
		sending = true;
		
		// The stars still show this send's scores, set just before `sending` froze them.
		if (getStartsNo()==10 && !SaveGame.instance.Demo)
		{
			if (GameCenterObject.instance)
			{
				GameCenterObject.instance.SubmitAchievement("LCP_H01");
			}
		}
		
		
		
		
		
	}
	
	/// <summary>
	/// Completes a send: clears `sending`, records success as 1 or failure as -1 from the snapshot
	/// total, and notifies listeners. It then parks the frame at viewport (0.1, 0.5) with scale 0,
	/// stored as the saved pose so MoveToSaved returns there.
	/// </summary>
	public void OrderSent()
	{
		
		
		
		
		
		
		order_sent = true;
		sending = false;
		ProgressBarBox.SetActiveRecursively(false);
		
		if (SaveGame.instance.getSavedDzbaneksNo()==0)
		{
			GameMenu.instance.SwithTo(GameMenu.instance.MainMenuPage, Themes.Gniecenie, true);
		}
		
		
		
		if (policzone_podobienstwo>140)
		{
			SaveGame.isMailReplied = 1;
		}
		else
		{
			SaveGame.isMailReplied = -1;
		}
		
		
		
		if (onOrderSent != null)
			onOrderSent();
		
		DeactivateOrder();
		
		
		saved_pos = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.1f,0.5f,0)));
		saved_scale = 0;
		
		target = saved_pos;
		photo_scale = saved_scale;
		
		
	}
	
	public void SetCollectionSelector(MenuSelector selector)
	{
		collection_selector = selector;
	}
	
	
	
	/// <summary>
	/// Handles drag and pinch input, then moves the frame. A press on the Slider collider (not
	/// mid-pinch) records the frame and pointer positions and returns, so the frame does not jump
	/// that frame. While held, `target` is the start position plus the pointer delta.
	/// </summary>
	private void movePhotoFrame()
	{
		
		if (activated)
		{
			if (Input.GetMouseButtonDown(0) && !grab_scale && Slider.collider.Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out mousePoint, 100))
			{
				grab = true;
				grab_point = PhotoFrame.transform.localPosition;
				grab_point.z=0;
				
				grab_mouse_point = GUICamera.ScreenToWorldPoint(Input.mousePosition);
				return;
			}
			
			
			if (Input.GetMouseButton(0) && grab && !Input.GetMouseButtonDown(1))
			{			
				
				
				
				
				Vector3 mouse_point = GUICamera.ScreenToWorldPoint(Input.mousePosition);
				
				target = grab_point+(mouse_point-grab_mouse_point);
			}
			
			
			// The editor ends a grab on mouse-up, and devices end it when no touches remain.
			if (Application.isEditor)
			{
				if (Input.GetMouseButtonUp(0))
				{
					if (grab || grab_scale)
					{
						grab = false;
						grab_scale = false;
					}
				}
			}
			else
			{
				if (grab || grab_scale)
				{
					if (Input.touchCount == 0)
					{
						grab = false;
						grab_scale = false;
					}
				}
			}
			
			
			
			
			if (Input.touchCount == 2)
			{
				
				
				
				
				if (Slider.collider.Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out mousePoint, 100))
				{
					Vector3 t1 = Input.GetTouch(0).position;
					Vector3 t2 = Input.GetTouch(1).position;
					
					
					t1.x/=Screen.width;
					t1.y/=Screen.height;
					
					t2.x/=Screen.width;
					t2.y/=Screen.height;
					
					
						
					// Pinch start records the finger distance and cancels any drag.
					if (!grab_scale)
					{
						grab_touch_delta = Vector3.Distance(t1,t2);
						grab_scale = true;
						
						grab = false;
					}
					
					
					float new_dist = Vector3.Distance(t1,t2);
					
					// Distances are in screen fractions. Widening from 0.2 to 0.3 adds 0.35 to the
					// scale.
					photo_scale += (new_dist-grab_touch_delta)*3.5f;
					
					photo_scale = Mathf.Clamp01(photo_scale);
					
					
					grab_touch_delta = new_dist;
					
				}
			}
		}
		
		// Caps how high the frame may go, as a viewport fraction, per upcoming menu state.
		float biv = 1.0f;
		switch (GameMenu.instance.next_menu_state)
		{
		case MenuState.Collection:
			biv = 0.8f;
			break;
		case MenuState.ItemsSelector:
			biv = 0.8f;
			break;
		case MenuState.Painting:
			biv = 0.8f;
			break;
		case MenuState.Shop:
			biv = 0.7f;
			break;
		}
		
		
		
		
		Vector3 TopLeft = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0)));
		// Bounds run from viewport (0,0) to (1, biv) in local space, with 0.1 extra allowed on the
		// left.
		TopLeft.x-=0.1f;
		Vector3 DownRight = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(1, biv, 0)));
		
		target.x = Mathf.Clamp(target.x, TopLeft.x, DownRight.x);
		target.y = Mathf.Clamp(target.y, TopLeft.y, DownRight.y);
		
		
		if (sending)
		{
			Vector3 Center = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.5f, 0.3f, 0)));
			Center.z = 0;
			target = Center;
			  
			
			
			PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition , target, 0.07f);

			
			
			
			
			
			
			
			// The send animation shows the frame at half of its scale range.
			photo_scale = 0.5f;
			
		}
		
		if (activated)
		{
			if (grab)
			{
				// A fast lerp keeps the frame close under the finger during a drag, while the slow
				// 0.07 eases it otherwise.
				PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition , target, 0.8f);
				
			}
			else
			{
				PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition , target, 0.07f);
			}
		}
		else
		{
			// An inactive frame slides toward x = -0.5, off the left edge, ignoring `target`.
			Vector3 TopLeft2 = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(-0.5f, 0.5f, 0)));
			TopLeft2.z = 0;
			PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition , TopLeft2, 0.07f);
			
		}
		
	}
	
	/// <summary>
	/// Saves the current pose for MoveToSaved, then shows the frame at full scale near viewport
	/// (0.25, 0.4).
	/// </summary>
	public void MoveToCenter()
	{
		
		saved_pos = PhotoFrame.transform.localPosition;
		saved_scale = photo_scale;
		
		Vector3 Center = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.25f, 0.4f, 0)));
		Center.z = 0;
		target = Center;
		photo_scale = 1;
		
		GameMenu.instance.CameraControl.Wylot();
	}
	
	public void MoveToSaved()
	{
		target = saved_pos;
		photo_scale = saved_scale;
		GameMenu.instance.CameraControl.Wlot();
	}
	
	public bool isGrabbed()
	{
		return grab;
	}
}
