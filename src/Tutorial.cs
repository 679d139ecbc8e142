/*
 * Runs a three-step tutorial that shows one of three panels at a time and moves on when the
 * player's edit passes a threshold: first Picker's height_control above T1_Factor, then any
 * control point's X scale below T2_Factor, then any above T3_Factor. The step is kept in
 * tutorial_state and also incremented in SaveGame.TutorialState, which Start reads for its
 * starting value. Finishing step three reports TutorialDone to GameMenu.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

    public static Tutorial instance;

    public GameObject Tutorial1;
    public GameObject Tutorial2;
    public GameObject Tutorial3;
    public GameObject ReadyButton;

    [HideInInspector]
    public int tutorial_state;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// All panels start hidden. Update shows the panel for the current step only while a tool mode
    /// other than Demo or None is active.
    /// </summary>
    void Start()
    {
        Tutorial1.SetActiveRecursively(false);
        Tutorial2.SetActiveRecursively(false);
        Tutorial3.SetActiveRecursively(false);

        tutorial_state = SaveGame.TutorialState;
    }
    /// <summary>
    /// Tunable thresholds: T1_Factor is compared with height_control, and T2_Factor and T3_Factor
    /// with control point X scales.
    /// </summary>
    public float T1_Factor = 0.7f;
    public float T2_Factor = 0.25f;
    public float T3_Factor = 1.5f;

    void Update()
    {
        // The tutorial does not advance in Demo mode or while no tool is active.
        if (Picker.instance.tool_mode == ToolMode.Demo || Picker.instance.tool_mode == ToolMode.None) return;

        // There is no return after this step, so when the height passes T1_Factor the step-two
        // block below runs in the same frame and shows panel two at once.
        if (tutorial_state == 0)
        {
            Tutorial1.SetActiveRecursively(true);
            Tutorial2.SetActiveRecursively(false);
            Tutorial3.SetActiveRecursively(false);
            if (Picker.instance.height_control > T1_Factor)
            {
                SaveGame.TutorialState++;
                tutorial_state++;
            }
        }

        if (tutorial_state == 1)
        {
            Tutorial1.SetActiveRecursively(false);
            Tutorial2.SetActiveRecursively(true);
            Tutorial3.SetActiveRecursively(false);

            // Any single control point shrunk below T2_Factor is enough, and the return ends the
            // checks for this frame.
            for (int i = 0; i != Picker.instance.PunktyKontrolne.Length; i++)
            {
                if (Picker.instance.PunktyKontrolne[i].localScale.x < T2_Factor)
                {
                    SaveGame.TutorialState++;
                    tutorial_state++;
                    return;
                }
            }
        }

        if (tutorial_state == 2)
        {
            Tutorial1.SetActiveRecursively(false);
            Tutorial2.SetActiveRecursively(false);
            Tutorial3.SetActiveRecursively(true);
            for (int i = 0; i != Picker.instance.PunktyKontrolne.Length; i++)
			{
                if (Picker.instance.PunktyKontrolne[i].localScale.x > T3_Factor)
                {
                    SaveGame.TutorialState++;
                    tutorial_state++;

					GameMenu.instance.HandleButton(Buttons.TutorialDone);

                    return;
                }
            }
		}

        // From TutorialState.Done on, every panel stays hidden.
        if (tutorial_state >= (int)TutorialState.Done)
        {
            Tutorial1.SetActiveRecursively(false);
            Tutorial2.SetActiveRecursively(false);
            Tutorial3.SetActiveRecursively(false);
        }
    }
}
