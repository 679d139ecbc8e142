/*
 * Quest newspaper page: on opening it shows the reply for the last quest result, fades in the
 * quest picture, starts a once-a-second countdown to local midnight and requests two counters from
 * QuestsClient. The counters arrive through callbacks in either order and feed the shown accepted
 * count and success percentage. On leaving it fades the picture out and stops the timer. Picture
 * opacity goes through the picture_alpha property, which the tweens set by name.
 */
using System;
using UnityEngine;
using TouchScreenKeyboard = UnityEngine.TouchScreenKeyboard;

public class QuestsPage : MonoBehaviour {
	public GameObject QuestPicture;
        public GameObject QuestPictureRamka;
        public GameObject ReplyRamka;
        public GameObject Gazeta;
        public GameObject RewardRoot;
        public TextMesh RewardValue;
        public GameObject AcceptButton;
        public TextMesh TimerText;
        public TextMesh AcceptedText;
        public TextMesh SuccessfulText;
        public string[] ReplyPositive;
        public string[] ReplyNegative;
        public TextSettings Reply;
	private float _picture_alpha;
	/// <summary>
	/// GoTween reaches this through the string "picture_alpha", so renaming it stops both fades;
	/// the setter applies the alpha, on white, to the picture and its frame alike.
	/// </summary>
	public float picture_alpha {
		get {
			return _picture_alpha;
		}
		set {
			_picture_alpha = value;
			Color cc = Color.white;
			cc.a = _picture_alpha;
                        QuestPicture.renderer.material.color= cc;
                        QuestPictureRamka.renderer.material.color= cc;
                      
		}
	}
         void Start()
        {
            ReplyRamka.SetActive(false);
            RewardRoot.SetActive(false);
        }

        /// <summary>
        /// Counter data is listened to only while the page is enabled.
        /// </summary>
        void OnEnable()
    {
        QuestsClient.OnQuestDataReady += OnQuestReadyData;
    }

    void OnDisable()
    {
        QuestsClient.OnQuestDataReady -= OnQuestReadyData;
    }

	void onWlotStart() {
		picture_alpha = 0f;
                RewardRoot.SetActive(false);
		AcceptButton.SetActive(false);
               
		ReplyRamka.SetActive(false);
		// QuestActiveCompleted 1 picks a negative reply and 2 a positive one; QuestReplyLos modulo
		// the array length chooses which, e.g. 7 with 3 replies gives index 1. The reward is
		// formatted into the text and the new-reply flag cleared.
		if (SaveGame.QuestActiveCompleted == 1) {
			ReplyRamka.SetActive(true);
			string replyText = ReplyNegative[SaveGame.QuestReplyLos % ReplyNegative.Length];
			Reply.textID = replyText;
			Reply.UpdateLanguage();
			 Reply.FormatText(SaveGame.QuestReward.ToString());
			SaveGame.QuestNewReply = 0;
		}
		
		if (SaveGame.QuestActiveCompleted == 2) {
			ReplyRamka.SetActive(true);
			string replyText = ReplyPositive[SaveGame.QuestReplyLos % ReplyPositive.Length];
			Reply.textID = replyText;
			Reply.UpdateLanguage();
			 Reply.FormatText(SaveGame.QuestReward.ToString());
			SaveGame.QuestNewReply = 0;
		}

		// Picture loading and fade-in wait 0.1 s.
		Invoke("InitPaper",0.1f);
		SaveGame.QuestNewLoaded = 0;
		
		DateTime timeNow = DateTime.Now;
		// Today's midnight plus one day, i.e. the next local midnight, is the countdown target.
		dday = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day);
		dday = dday.AddDays(1);
		
		
		
		// Runs at once and then every second until onWylot cancels it.
		InvokeRepeating("UpdateTimer", 0f,1f);

                          RewardValue.text=SaveGame.QuestReward.ToString();

                        // Dashes stand until each counter arrives.
                        SetRankingTexts("---", "---");
                        // The two counters may arrive in either order; -1 marks one not yet arrived.
                        current_accepted_counter = current_successful_counter = -1;
                        // Both keys embed the current quest day, so each day has its own pair of
                        // counters.
                        QuestsClient.singleton.GetCounter("quest:" + QuestsClient.singleton.getQuestDay().ToString() + ":accepted_counter", OnAcceptedCounter);
                        QuestsClient.singleton.GetCounter("quest:" + QuestsClient.singleton.getQuestDay().ToString() + ":successful_counter", OnSuccessfulCounter);
                  
	}
	
	void onWylot() {
		GoTweenFlow flow = new GoTweenFlow ();
		// Fades the picture out over 0.7 s.
		flow.insert (0, new GoTween (this, 0.7f, new GoTweenConfig ().floatProp ("picture_alpha", 0).setEaseType (GoEaseType.Linear)));
		flow.play();
		CancelInvoke("UpdateTimer");
	}
	
	void UpdateTimer () {
			DateTime timeNow = DateTime.Now;
			// Example: at 22:15:30 the remainder 1:44:30 shows as 01:44:30; past the target the
			// display holds at zeros.
			TimeSpan timeDifference = dday.Subtract(timeNow);
			if (timeDifference.TotalSeconds >0) {
			TimerText.text = "<color=#191919>"+timeDifference.Hours.ToString("00")+":"+timeDifference.Minutes.ToString("00")+":"+timeDifference.Seconds.ToString("00")+"</color>";
		}	else {
			TimerText.text = "<color=#191919>00:00:00</color>";	
		}
	}
	
	void InitPaper() {
		GoTweenFlow flow = new GoTweenFlow ();
		flow.insert (0, new GoTween (this, 0.8f, new GoTweenConfig ().floatProp ("picture_alpha", 1).setEaseType (GoEaseType.Linear)));
		flow.play();
		// The picture is replaced only when a quest is cached; otherwise the previous texture
		// stays.
		if (QuestsClient.singleton.isQuestCached()) {
                    // Each opening loads a new copy, so the one shown before is freed.
                    if (quest_texture) Destroy(quest_texture);
                    quest_texture = QuestsClient.singleton.getQuestImage(true);
                    QuestPicture.renderer.sharedMaterial.SetTexture("_MainTex",quest_texture);
                }
		// The reward and button appear 0.1 s later, the accept button only if the quest is not yet
		// accepted.
		Invoke("_EnableAcceptButton" , 0.1f);
	}
	
	void _EnableAcceptButton() {
		if (QuestsClient.singleton.isQuestAccepted()) {
			AcceptButton.SetActive(false);
		}	else {
			AcceptButton.SetActive(true);
		}
		RewardRoot.SetActive(true);
	}

void OnQuestReadyData()
{

}
	
void SetRankingTexts(string accepted, string completed) {
    AcceptedText.text = "<color=#191919>" + accepted + "</color>";
    SuccessfulText.text = "<color=#191919>" + completed + "</color>";
}

void OnAcceptedCounter(int value1)
{
    current_accepted_counter = value1;
    AcceptedText.text = "<color=#191919>" + value1.ToString() + "</color>";
    // A successful count that arrived first was held back; rerunning its handler now computes the
    // percentage.
    if (current_successful_counter >= 0) OnSuccessfulCounter(current_successful_counter);
}

void OnSuccessfulCounter(int value1)
{
    current_successful_counter = value1;
    // Waits for a nonzero accepted counter; e.g. 30 of 120 gives 25, and the result is clamped to
    // 1..100.
    if (current_accepted_counter <= 0) return;
    int percent = Mathf.RoundToInt((float)current_successful_counter / current_accepted_counter * 100);
    percent = Mathf.Clamp(percent, 1, 100);
    SuccessfulText.text = "<color=#191919>" + percent.ToString() + "</color>";
}

        private DateTime dday;
        private int current_accepted_counter;
        private int current_successful_counter;
        private Texture2D quest_texture;
}
