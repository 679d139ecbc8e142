/*
 * In the editor, draws a red wire sphere of radius 0.05 at this object's position.
 */
using UnityEngine;

public class gizmoSphere : MonoBehaviour {

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.DrawWireSphere(this.transform.position, 0.05f);

        Vector3 scl = this.transform.localScale;
        // Moves the x scale 40% of the way toward 1. A value of 2 becomes 1.6, and 0.5 becomes
        // 0.7.
        if (scl.x > 1)
        {
            scl.x = scl.x - Mathf.Abs(1-scl.x) * 0.4f;
        }
        else
        {
            scl.x = scl.x + Mathf.Abs(1 - scl.x) * 0.4f;
        }
    }
}
