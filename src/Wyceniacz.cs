/*
 * Reads two saved pots, dzban1 and dzban2, and measures how they differ. It sums the absolute
 * height gap and the per-control-point differences in scale magnitude.
 */
using UnityEngine;

public class Wyceniacz : MonoBehaviour {

	// Use this for initialization
    void Start()
    {

    }

    public void Wycen()
    {
        DzbanekSave save1, save2;
        float height_difrence = 0;
        float cont_difrence = 0;

        save1 = (DzbanekSave)SaveGame.GetObject("dzban1", typeof(DzbanekSave));
        save2 = (DzbanekSave)SaveGame.GetObject("dzban2", typeof(DzbanekSave));

        height_difrence = Mathf.Abs(save1.height - save2.height);
        
        // Iterates over save1's scales, so save2 must have at least as many entries.
        for (int i = 0; i != save1.Skale.Length; i++)
        {
            cont_difrence += Mathf.Abs(save1.Skale[i].magnitude - save2.Skale[i].magnitude);
        }
    }
}
