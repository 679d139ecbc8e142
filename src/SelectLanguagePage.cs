/*
 * Creates one copy of the Korean font fix prefab when the page starts.
 */
using UnityEngine;

public class SelectLanguagePage : MonoBehaviour
{
    public GameObject KoreanButton;
    public GameObject KoreanFontFixPrefab;

    void Start()
    {
        GameObject.Instantiate (KoreanFontFixPrefab);
    }

    void onWlotStart()
    {

    }
}
