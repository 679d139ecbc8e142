/*
 * Runs a print-ordering menu as a small state machine. Update advances timed transitions through
 * sequence_timer, moves the camera pivot, and eases Dzbanek's scale and the camera's field of
 * view. HandleMenuEvents fires queued MenuEvents that show, hide or move objects, or unlock input,
 * once their delays run out. PushButton calls OnButtonPushed, which queues events, sets the print
 * size and switches state, while ButtonsBlocked stops PushButton input during transitions. The
 * print_shop component receives the size, the ornament id and the upload calls, and reports back
 * through its upload and price events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrintShopMenuWEB : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. PushButton reads it to find the GUI camera, check ButtonsBlocked and forward
    /// pushes, so the last menu to wake is the one used.
    /// </summary>
    public static PrintShopMenuWEB instance;
    public Camera GUICamera;
    public GameObject MainCameraPivot;
    public float PivotStartPos;
    public float PivotMidPos;
    public float PivotEndPos;
    private float height;
    /// <summary>
    /// Only the goto values have cases in Update. Each waits for sequence_timer to pass a
    /// threshold, queues events and then moves on, so the other values are resting states.
    /// </summary>
    public enum eMenuSequence
    {
        gotoWelcome = 0,
        Welcome = 1,
        gotoNormal = 2,
        Normal = 3,
        gotoPrintShopSelect = 4,
        PrintShopSelect = 5,
        gotoUploading = 6,
        Uploading = 7,
        gotoCheckout = 8,
        Checkout = 9
    };
    private eMenuSequence sequence;
    /// <summary>
    /// Grows by 0.8 per second in Update, so a threshold of 1.0 takes 1.25 s and a threshold of 0.1
    /// takes 0.125 s.
    /// </summary>
    private float sequence_timer;
    public AnimationCurve HeightEasing;
    public AnimationCurve ButtonEasing;
    public AnimationCurve PushButtonEasing;
    public GameObject Logo;
    public GameObject Ramka;
    public GameObject ExitWelcomeButton;
    public GameObject HelpButton;
    public GameObject HelpButton2;
    public GameObject PrintButton;
    public GameObject Size0Button, Size1Button, Size2Button;
    public GameObject SizeText;
    public GameObject PriceRamka;
    public TextMesh PriceText;
    public GameObject GravityWarning;
    public GameObject AcceptButton;
    public GameObject Uploading;

    public GameObject UploadingProgress;
    public TextMesh UploadingText;
    public GameObject PrintText;
    public enum ePrintShop
    {
        Sculpteo = 0,
        iMaterialize = 1
    };
    public GameObject PrintSculpteo;
    public GameObject PrintiMaterialize;
    public GameObject SizeGlowIcon;
    public Linijka MiaraWysokosci;
    [HideInInspector]
    public float DzbanekHeight;
    /// <summary>
    /// Target scale for Dzbanek, set to 0.5, 1.0 or 1.5 by the size buttons; print_scale_object
    /// trails it each frame.
    /// </summary>
    private float print_scale;
    private float print_scale_object;
    private float fov_target;
    private ePrintShop selected_print_shop;
    private List<MenuEvent> events = new List<MenuEvent>();
    private List<string> log = new List<string>();
    /// <summary>
    /// PushButton ignores input while this is true. Start and every state-changing push set it, and
    /// within this class only an UnlockButtons event clears it.
    /// </summary>
    public bool ButtonsBlocked;
    public GameObject Dzbanek;
    [HideInInspector]
    public int ornament_id = 0;
    public Bounds DzbanekBounds;
    public PrintShop print_shop;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The pivot starts at PivotStartPos, and the gotoWelcome transition then eases it to
        // PivotEndPos.
        height = PivotStartPos;
        SetPivotHeight();
        sequence_timer = 0;
        sequence = eMenuSequence.gotoWelcome;

        if (Logo != null)
        {
            events.Add(new MenuEvent(Logo, 0.5f, eEventType.Show));
        }

        print_scale = 1.0f;
        print_scale_object = 1.0f;
        ButtonsBlocked = true;

        fov_target = 30.0f;
    }

    void OnEnable()
    {
        // print_shop must be assigned before the component is enabled, or these subscriptions
        // throw.
        print_shop.onUploadModelSuccessful += onUploadModelSuccessful;
        print_shop.onUploadModelFailed += onUploadModelFailed;
        print_shop.onPriceRecived += onPriceRecived;
    }

    void OnDisable()
    {
        print_shop.onUploadModelSuccessful -= onUploadModelSuccessful;
        print_shop.onUploadModelFailed -= onUploadModelFailed;
        print_shop.onPriceRecived -= onPriceRecived;
    }

    void Update()
    {
        HandleMenuEvents();

        // Closes 10% of the remaining gap per frame and stops once within 0.01; easing from 1.0
        // toward 1.5, the first frame gives 1.05.
        if (Mathf.Abs(print_scale_object - print_scale) > 0.01f)
        {
            print_scale_object = Mathf.Lerp(print_scale_object, print_scale, 0.1f);
            Dzbanek.transform.localScale = Vector3.one * print_scale_object;

            if (print_scale_object > 1.0f)
            {
                // Maps a scale of 1.0 to 1.5 onto a field of view of 30 to 50, so 1.25 targets 40;
                // at or below 1.0 the target is left as it is.
                fov_target = 30.0f + Mathf.InverseLerp(1.0f, 1.5f, print_scale_object) * 20.0f;
            }
        }
        // The camera's field of view eases toward fov_target every frame, whatever the state.
        Camera.main.fov = Mathf.Lerp(Camera.main.fov, fov_target, 0.1f);

        switch (sequence)
        {
            case eMenuSequence.gotoWelcome:
                {
                    // Over one timer unit, HeightEasing drives the pivot from PivotStartPos to
                    // PivotEndPos, after which the menu goes straight to gotoNormal.
                    if (sequence_timer >= 1.0f)
                    {
                        sequence_timer = 0;
                        sequence = eMenuSequence.gotoNormal;
                        // Returning skips this frame's timer increment, so the next state starts
                        // counting from exactly zero.
                        return;
                    }
                    else
                    {
                        height = Mathf.Lerp(PivotStartPos, PivotEndPos, HeightEasing.Evaluate(sequence_timer));
                        SetPivotHeight();
                    }
                }
                break;
            case eMenuSequence.gotoNormal:
                {
                    // After 1.25 s, the size controls appear staggered between 1.0 and 1.8 s, and
                    // buttons unlock at 2.3 s, after the last of them.
                    if (sequence_timer >= 1.0f)
                    {
                        sequence_timer = 0;
                        sequence = eMenuSequence.Normal;

                        events.Add(new MenuEvent(PrintButton, 1.8f, eEventType.Show));
                        events.Add(new MenuEvent(Size0Button, 1.0f, eEventType.Show));
                        events.Add(new MenuEvent(Size1Button, 1.1f, eEventType.Show));
                        events.Add(new MenuEvent(Size2Button, 1.2f, eEventType.Show));
                        events.Add(new MenuEvent(SizeGlowIcon, 1.3f, eEventType.Show));
                        events.Add(new MenuEvent(SizeText, 1.1f, eEventType.Show));

                        // ShowRuler events send DzbanekHeight along with the Show message.
                        events.Add(new MenuEvent(MiaraWysokosci.gameObject, 0.4f, eEventType.ShowRuler));
                        events.Add(new MenuEvent(this.gameObject, 2.3f, eEventType.UnlockButtons));
                        return;
                    }
                }
                break;
            case eMenuSequence.gotoPrintShopSelect:
                {
                    if (sequence_timer >= 1.0f)
                    {
                        sequence_timer = 0;
                        sequence = eMenuSequence.PrintShopSelect;

                        events.Add(new MenuEvent(PrintText, 0, eEventType.Show));
                        events.Add(new MenuEvent(PrintSculpteo, 0.2f, eEventType.Show));
                        events.Add(new MenuEvent(PrintiMaterialize, 0.4f, eEventType.Show));
                        events.Add(new MenuEvent(this.gameObject, 0.5f, eEventType.UnlockButtons));
                        return;
                    }
                }
                break;
            case eMenuSequence.gotoUploading:
                {
                    // Waits only 0.1 timer units, then shows the upload indicator and starts the
                    // upload through print_shop.
                    if (sequence_timer >= 0.1f)
                    {
                        sequence_timer = 0;
                        sequence = eMenuSequence.Uploading;
                        events.Add(new MenuEvent(Uploading, 0, eEventType.Show));
                        events.Add(new MenuEvent(UploadingProgress, 0.1f, eEventType.Show));

                        StartUpload();
                        return;
                    }
                }
                break;
            case eMenuSequence.gotoCheckout:
                {
                    // The timer is not reset here, but Checkout has no case, so GoToCheckout runs
                    // only once.
                    if (sequence_timer >= 1.0f)
                    {
                        print_shop.GoToCheckout();
                        sequence = eMenuSequence.Checkout;
                    }
                }
                break;
        }

        sequence_timer += Time.deltaTime * 0.8f;
    }

    void HandleMenuEvents()
    {
        if (events.Count > 0)
        {
            // Walking backwards lets RemoveAt drop fired events without skipping the next one;
            // each pending event loses this frame's delta time.
            for (int i = events.Count - 1; i >= 0; i--)
            {
                events[i].delay -= Time.deltaTime;

                if (events[i].delay <= 0)
                {
                    if (events[i].type == eEventType.Show)
                    {
                        // Show activates the target and its children before sending Show, whereas
                        // Hide only sends Hide and leaves activation to the receiver.
                        events[i].target.SetActiveRecursively(true);
                        events[i].target.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
                        events.RemoveAt(i);
                    }
                    else if (events[i].type == eEventType.Hide)
                    {
                        events[i].target.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
                        events.RemoveAt(i);
                    }
                    else if (events[i].type == eEventType.ShowRuler)
                    {
                        events[i].target.SendMessage("Show", DzbanekHeight, SendMessageOptions.DontRequireReceiver);
                        events.RemoveAt(i);
                    }
                    else if (events[i].type == eEventType.Move)
                    {
                        // A Move target without a PopupElement is dropped without moving.
                        PopupElement pe = events[i].target.GetComponent<PopupElement>();

                        if (pe != null)
                        {
                            pe.Move(events[i].vector);
                        }

                        events.RemoveAt(i);
                    }
                    else if (events[i].type == eEventType.UnlockButtons)
                    {
                        ButtonsBlocked = false;
                        events.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the pivot at world x and z of zero, so height is the only value carried over.
    /// </summary>
    void SetPivotHeight()
    {
        Vector3 pivot = Vector3.zero;
        pivot.y = height;
        MainCameraPivot.transform.position = pivot;
    }

    /// <summary>
    /// Called by PushButton.Push with the button's ID; each branch handles one ID.
    /// </summary>
    public void OnButtonPushed(eButtonID button_id)
    {
        print("button " + button_id);

        // Hides the welcome elements and reruns gotoNormal, which shows the size controls; buttons
        // stay blocked until its UnlockButtons event fires.
        if (button_id == eButtonID.ExitWelcomePRINT)
        {
            events.Add(new MenuEvent(Ramka, 0.1f, eEventType.Hide));
            events.Add(new MenuEvent(HelpButton, 0.01f, eEventType.Hide));
            events.Add(new MenuEvent(ExitWelcomeButton, 0.01f, eEventType.Hide));
            sequence_timer = 0;
            sequence = eMenuSequence.gotoNormal;
            ButtonsBlocked = true;
        }

        // Hides the size controls and the price, then goes straight to uploading with the first
        // print shop, skipping the shop-choice step.
        if (button_id == eButtonID.PrintPRINT)
        {
            events.Add(new MenuEvent(PrintButton, 0.1f, eEventType.Hide));
            events.Add(new MenuEvent(Size0Button, 0.3f, eEventType.Hide));
            events.Add(new MenuEvent(Size1Button, 0.3f, eEventType.Hide));
            events.Add(new MenuEvent(Size2Button, 0.3f, eEventType.Hide));
            events.Add(new MenuEvent(SizeGlowIcon, 0.3f, eEventType.Hide));
            events.Add(new MenuEvent(SizeText, 0.3f, eEventType.Hide));
            events.Add(new MenuEvent(PriceRamka, 0.3f, eEventType.Hide));

            sequence_timer = 0;
            sequence = eMenuSequence.gotoUploading;
            selected_print_shop = ePrintShop.Sculpteo;
            ButtonsBlocked = true;
        }

        // The two shop buttons differ only in the shop they select before uploading.
        if (button_id == eButtonID.IMaterializePrintPRINT || button_id == eButtonID.SculpteoPrintPRINT)
        {
            events.Add(new MenuEvent(PrintText, 0, eEventType.Hide));
            events.Add(new MenuEvent(PrintSculpteo, 0.1f, eEventType.Hide));
            events.Add(new MenuEvent(PrintiMaterialize, 0.2f, eEventType.Hide));

            if (button_id == eButtonID.IMaterializePrintPRINT)
            {
                selected_print_shop = ePrintShop.iMaterialize;
            }

            if (button_id == eButtonID.SculpteoPrintPRINT)
            {
                selected_print_shop = ePrintShop.Sculpteo;
            }

            sequence_timer = 0;
            sequence = eMenuSequence.gotoUploading;
            ButtonsBlocked = true;
        }

        // Each size button sets the ruler height and hides the glow icon. It moves the icon half a
        // unit along -z from the pressed button at 0.4 s and shows it at 0.5 s. It then passes the
        // size index to print_shop and sets the target scale; size 2 gives scale 1.5 and a field
        // of view of 50.
        if (button_id == eButtonID.Size0PRINT)
        {
            MiaraWysokosci.ChangeHeight(0.5f);
            Vector3 glow_pos = Size0Button.transform.position - Vector3.forward * 0.5f;
            events.Add(new MenuEvent(SizeGlowIcon, 0, eEventType.Hide));
            events.Add(new MenuEvent(SizeGlowIcon, 0.4f, glow_pos, eEventType.Move));
            events.Add(new MenuEvent(SizeGlowIcon, 0.5f, eEventType.Show));
            print_shop.UpdateSize(0);
            print_scale = 0.5f;
        }

        if (button_id == eButtonID.Size1PRINT)
        {
            MiaraWysokosci.ChangeHeight(1.0f);
            Vector3 glow_pos = Size1Button.transform.position - Vector3.forward * 0.5f;
            events.Add(new MenuEvent(SizeGlowIcon, 0, eEventType.Hide));
            events.Add(new MenuEvent(SizeGlowIcon, 0.4f, glow_pos, eEventType.Move));
            events.Add(new MenuEvent(SizeGlowIcon, 0.5f, eEventType.Show));
            print_shop.UpdateSize(1);
            print_scale = 1.0f;
        }

        if (button_id == eButtonID.Size2PRINT)
        {
            MiaraWysokosci.ChangeHeight(1.5f);
            Vector3 glow_pos = Size2Button.transform.position - Vector3.forward * 0.5f;
            events.Add(new MenuEvent(SizeGlowIcon, 0, eEventType.Hide));
            events.Add(new MenuEvent(SizeGlowIcon, 0.4f, glow_pos, eEventType.Move));
            events.Add(new MenuEvent(SizeGlowIcon, 0.5f, eEventType.Show));
            print_shop.UpdateSize(2);
            print_scale = 1.5f;
        }

        if (button_id == eButtonID.ShowHelpPRINT)
        {
            Application.OpenURL("http://www.game-help.example/help/pot-shop");
        }
    }

    /// <summary>
    /// Hides the upload indicator and reruns gotoNormal, which restores the size controls and
    /// unlocks buttons 2.3 s later.
    /// </summary>
    void onUploadModelSuccessful()
    {
        events.Add(new MenuEvent(Uploading, 0, eEventType.Hide));
        events.Add(new MenuEvent(UploadingProgress, 0, eEventType.Hide));
        sequence_timer = 0;
        sequence = eMenuSequence.gotoNormal;
    }

    void onUploadModelFailed()
    {
    }

    /// <summary>
    /// Expects a body object holding a price object with total_cost_raw, plus a currency value. If
    /// any level is missing or is not an object, the price text stays as it was.
    /// </summary>
    void onPriceRecived(string json)
    {
        Hashtable jsonObject = MiniJSON.jsonDecode(json) as Hashtable;
        Hashtable body = jsonObject != null ? jsonObject["body"] as Hashtable : null;
        Hashtable price = body != null ? body["price"] as Hashtable : null;
        if (price != null && price["total_cost_raw"] != null && body["currency"] != null)
            SetPrice(price["total_cost_raw"].ToString(), body["currency"].ToString());
    }

    void SetPrice(string price, string currency)
    {
        // A rich-text size tag sets the currency apart, so "12.5" and "USD" give "12.5
        // <size=44>USD</size>".
        PriceText.text = price + " <size=44>" + currency + "</size>";
    }

    /// <summary>
    /// Sets the ornament id on print_shop before starting the web upload.
    /// </summary>
    void StartUpload()
    {
        print("StartUpload");
        print_shop.SetOrnamentID(ornament_id);
        print_shop.UploadDesignWeb();
    }

    void AddLog(string line)
    {
    }

    /// <summary>
    /// Draws each log line as a 300 by 70 label, stacked 80 pixels apart from y = 10.
    /// </summary>
    void OnGUI()
    {
        int offsetY = 10;
        for (int i = 0; i != log.Count; i++)
        {
            GUI.Label(new Rect(10, offsetY, 300, 70), log[i]);
            offsetY += 80;
        }
    }

    public void ExitToGame()
    {
    }

}
