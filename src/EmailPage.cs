/*
 * Displays in-game mail one message at a time, by an index from 0 to SaveGame.MaxMail. OpenNormal
 * jumps to the newest message, while NextMail and PrevMail step the index and clamp it. Each of
 * them then calls UpdateMailView, which fills sender, topic, body, reply and picture from the
 * mailbox and sets the navigation buttons. Viewing a message marks all mail as read and, after one
 * second, sets the first-mail flags.
 */
using UnityEngine;

public class EmailPage : MonoBehaviour 
{
	public GameObject Picture;
	
	public TextMesh From;
	public TextMesh Topic;

	public TextJustify BodyWithPicture;
	public TextJustify BodyNoPicture;
	public TextJustify Reply;

	public TextMesh MessageNumber;

	public GameObject NextButton;
	public GameObject PrevButton;
	public GameObject ExitButton;

	int current;
	int max_mail;
	bool normal_mode;

	public UniversalSlider BodySlider;
	public UniversalSlider ReplySlider;
	
	public GameObject MailRoot;
	public GameObject  ReplyBox;

	void Start()
	{
		max_mail = SaveGame.MaxMail;
		// Starts on the newest message, the same index that OpenNormal uses.
		current = max_mail;
		normal_mode = true;
	}

	
	private void OpenNormal()
	{
		normal_mode = true;

		ExitButton.SetActiveRecursively(true);
	   	NextButton.SetActiveRecursively(false);
	   	PrevButton.SetActiveRecursively(false);
		Reply.gameObject.SetActiveRecursively(false);

		current = SaveGame.MaxMail;
		UpdateMailView();
	}

	void UpdateMailView()
	{
		// Runs FirstMailHelper after one second; opening several messages within that second
		// queues several calls, all setting the same values.
		Invoke("FirstMailHelper", 1.0f);
		SaveGame.ReadedMail = SaveGame.MaxMail;
		
		BodySlider.Rewind();
		ReplySlider.Rewind();
		
		Email em = Inventory.instance.mailbox.getMail(current);

		// Quests unlock only when this mail has UnlockQuests set and the current reply state is 1.
		if(em.UnlockQuests && SaveGame.isMailReplied == 1)
		{
			print ("x3x");
			PlayerPrefs.SetInt("UnlockQuests", 1);
		}

		string unshifted_text = em.getTresc();
		From.text = em.getFrom();
		Topic.text = em.getTopic();

		string toShift = string.Empty;

		toShift = em.getTresc();

		if(em.isPhoto)
		{

			BodyWithPicture.gameObject.SetActive(true);
			BodyNoPicture.gameObject.SetActive(false);

			BodyWithPicture.AsiaMode = TextManager.isAsian();
			BodyWithPicture.text = toShift;
			// The slider range is how far the text height exceeds the visible box, plus a margin;
			// for example, height 8 with bounds 5 allows 3 + 1.2 = 4.2 units of scrolling.
			BodySlider.SetMaxLen(BodyWithPicture.height - BodyWithPicture.bounds_height + 1.2f);
		}
		else
		{
			BodyWithPicture.gameObject.SetActive(false);
			BodyNoPicture.gameObject.SetActive(true);
			BodyNoPicture.AsiaMode = TextManager.isAsian();
			BodyNoPicture.text = "\n" + toShift;
			BodySlider.SetMaxLen(BodyNoPicture.height - BodyNoPicture.bounds_height + 1.2f);

		}


			// The positive reply shows when the state is 1, and any reply mail older than the
			// newest also uses it. The next branch therefore shows the negative reply only for the
			// newest mail with state -1.
			if(SaveGame.isMailReplied == 1 && em.isReply ||  current < SaveGame.MaxMail && em.isReply)
			{
				ReplyBox.SetActiveRecursively(true);
				toShift = em.getOdpowiedz();
				Reply.AsiaMode = TextManager.isAsian();
				
				Reply.text = toShift + "\n\n\n";
				ReplySlider.SetMaxLen(Reply.height - Reply.bounds_height + 0.4f);
			}
			else if(SaveGame.isMailReplied == -1 && em.isReply ||  current < SaveGame.MaxMail && em.isReply)
			{
				ReplyBox.SetActiveRecursively(true);
				toShift = em.getOdpowiedzNegatywna();
				Reply.AsiaMode = TextManager.isAsian();
				Reply.text = toShift + "\n\n\n";
				ReplySlider.SetMaxLen(Reply.height - Reply.bounds_height + 0.4f);
			}
			else
			{
				ReplyBox.SetActiveRecursively(false);
			}

		Texture2D tex;

		// The picture and its alpha mask are loaded from Resources under "_emails/", using the
		// name and the name plus "_a".
		tex = (Texture2D) Resources.Load("_emails/" + em.PictureName);
		
			Picture.renderer.sharedMaterial.SetTexture("_MainTex", tex);
		
				tex = (Texture2D) Resources.Load("_emails/" + em.PictureName + "_a");
				Picture.renderer.sharedMaterial.SetTexture("_AlphaTex", tex);

		max_mail = SaveGame.MaxMail;

		TextSettings ts = MessageNumber.GetComponent<TextSettings>();

		if(ts)
		{
			// The counter is 1-based: current 2 with MaxMail 4 shows the template followed by "
			// 3/5".
			MessageNumber.text = string.Format(ts.org_text + " {0}/{1}", current + 1, max_mail + 1);
		}

		NextButton.SetActiveRecursively(true);
		PrevButton.SetActiveRecursively(true);
		
		// Prev is hidden on the first message and Next on the newest; a single message hides both.
		if(current == 0)
		{
			PrevButton.SetActiveRecursively(false);
		}
		
		if(current == max_mail)
		{
			NextButton.SetActiveRecursively(false);
		}
	}

		void LateUpdate()
		{
			// Forces the z scale back to 1 after each frame's updates, keeping x and y unchanged.
			MailRoot.transform.localScale = new Vector3(MailRoot.transform.localScale.x, MailRoot.transform.localScale.y, 1);
		}

	void NextMail()
	{
		current++;
		// The clamp uses max_mail from the last view and keeps the index at the newest message; at
		// 4 of 4, Next stays at 4.
		current = Mathf.Clamp(current, 0, max_mail);
		UpdateMailView();
	}

	void PrevMail()
	{
		current--;
		current = Mathf.Clamp(current, 0, max_mail);
		UpdateMailView();
	}
	
	void FirstMailHelper()
	{
		SaveGame.FirstEmail = 1;
		SaveGame.ReplyEmail = 0;
	}
}
