/*
 * Makes a collider act as a press button for whichever menu instance exists. It uses that menu's
 * GUI camera, ignores input while the menu blocks buttons, and shrinks toward 90% scale while a
 * press that began on it lasts. After release it springs back and, if the press went deep enough,
 * Push sends ButtonID to the menu. CustomTextMesh is an empty component requiring a mesh filter
 * and renderer.
 */
using UnityEngine;

public class PushButton : MonoBehaviour
{
    public eButtonID ButtonID;
    private Vector3 org_scale;
    private float timer;
    private bool pushed;
    private int is_pushed;
    private bool in_focus;
    private RaycastHit hit;

    void Awake()
    {
        org_scale = transform.localScale;
    }

    void Update()
    {
        Camera gui_camera = null;

        if (GameMenu.instance)
        {
            gui_camera = GameMenu.instance.GUICamera;
        }

        // Later checks override earlier ones, so PrintShopMenu's camera wins over the web menu's,
        // which wins over GameMenu's.
        if (PrintShopMenuWEB.instance) gui_camera = PrintShopMenuWEB.instance.GUICamera;

        if (PrintShopMenu.instance)
        {
            gui_camera = PrintShopMenu.instance.GUICamera;
        }

        if ((PrintShopMenu.instance && PrintShopMenu.instance.ButtonsBlocked) || (PrintShopMenuWEB.instance && PrintShopMenuWEB.instance.ButtonsBlocked))
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) && collider.Raycast(gui_camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0f))
        {
            in_focus = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            in_focus = false;
        }

        if (Input.GetMouseButton(0) && collider.Raycast(gui_camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0f) && in_focus)
        {
            // Holding on the collider refreshes a six-frame grace, so the press outlasts brief
            // misses of the ray and the release itself.
            is_pushed = 6;
        }
        else if (is_pushed > 0)
        {
            is_pushed--;
        }

        if (is_pushed > 0)
        {
            timer += Time.deltaTime * 10.0f;
            timer = Mathf.Clamp01(timer);

            // timer rises 10 per second while the press or its grace lasts; at 60 fps, even a
            // one-frame tap passes 0.8 within seven frames.
            if (timer > 0.8f)
            {
                pushed = true;
            }

            transform.localScale = org_scale * Mathf.SmoothStep(0.9f, 1.0f, 1.0f - timer);
        }
        else if (timer > 0)
        {
            timer -= Time.deltaTime * 10.0f;
            timer = Mathf.Clamp01(timer);

            if (timer <= 0 && pushed)
            {
                Push();
            }

            transform.localScale = org_scale * Mathf.SmoothStep(0.9f, 1.0f, 1.0f - timer);
        }
    }

    void Push()
    {
        pushed = false;
        if (PrintShopMenu.instance) PrintShopMenu.instance.OnButtonPushed((Buttons)System.Enum.Parse(typeof(Buttons), ButtonID.ToString(), true));
        if (PrintShopMenuWEB.instance) PrintShopMenuWEB.instance.OnButtonPushed(ButtonID);
    }
}

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class CustomTextMesh : MonoBehaviour
{

}
