/*
 * Turns a horizontal mouse drag over the potter's wheel into the wheel's Mnoznik each frame. The
 * nearest hit on layer 12 or 13 is found, and only a layer-12 hit accumulates screen-x movement
 * into dx_target. dx follows dx_target, and dx_target decays toward zero, so the multiplier fades
 * after the drag stops.
 */
using UnityEngine;

public class WheelControl : MonoBehaviour {

    public PotterWheel Wheel;

    private float dx_target = 0;
    private float dx;

    private float prev_x;

	// Use this for initialization
    void Start()
    {
    }

    void OnDisable()
    {
        dx = 0;
        dx_target = 0;

        // Restores the neutral multiplier so the wheel is not left spinning from a drag when this
        // component is disabled.
        Wheel.Mnoznik = 1;
    }

	// Update is called once per frame
    void Update()
    {
        Wheel.Mnoznik = 1;

        // Dragging is ignored while OrderPreview reports that it is grabbed.
        if (Input.GetMouseButton(0) && !OrderPreview.instance.isGrabbed()) // if not OrderPreview is grabbed
        {
            Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Hits on layers 12 and 13 are gathered and the closest one is kept. A closer layer-13
            // object therefore blocks the wheel.
            RaycastHit[] raycasthit1 = Physics.RaycastAll(ray1, Mathf.Infinity, 1 << 12 | 1 << 13);

            if (raycasthit1.Length > 0)
            {
                RaycastHit rcasthit = new RaycastHit();
                float odl = Mathf.Infinity;

                for (int j = 0; j != raycasthit1.Length; j++)
                {
                    if (raycasthit1[j].distance < odl)
                    {
                        odl = raycasthit1[j].distance;
                        rcasthit = raycasthit1[j];
                    }
                }

                // dotknięto koła

                if (rcasthit.transform.gameObject.layer == 12)
                {
                    // The multiplier is -0.75 times dx, so a rightward drag gives a negative
                    // value.
                    Wheel.Mnoznik = -dx*0.5f*1.5f;

                    // prev_x of 0 means there is no earlier sample, so the first touched frame
                    // only records a position. A real screen x of exactly 0 is treated the same
                    // way.
                    if (prev_x > 0 || prev_x < 0)
                    {
                        this.dx_target += Camera.main.WorldToScreenPoint(rcasthit.point).x - prev_x;
                    }

                    prev_x = Camera.main.WorldToScreenPoint(rcasthit.point).x;

                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            prev_x = 0;
            dx = 0;
            dx_target = 0;
        }

        // Each frame dx moves 80% toward the target, and the target then loses 80% toward zero. A
        // target of 100 gives dx 80 and leaves the target at 20. The fade is per frame, so it
        // depends on frame rate.
        dx = Mathf.Lerp(dx, dx_target, 0.8f);
        dx_target = Mathf.Lerp(dx_target, 0, 0.8f);

    }
}
