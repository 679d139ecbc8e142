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

        if (Commons.instance)
        {
            gui_camera = Commons.instance.GUICamera;
        }

        if (PrintShopMenu.instance)
        {
            gui_camera = PrintShopMenu.instance.GUICamera;
        }

        if (PrintShopMenu.instance && PrintShopMenu.instance.ButtonsBlocked)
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
    }
}

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class CustomTextMesh : MonoBehaviour
{

}
