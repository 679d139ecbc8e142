/*
 * Sends a form POST that raises a numbered web counter and prints either the request error or the
 * reply text.
 */
using UnityEngine;
using System.Collections;

public class WebCounters : MonoBehaviour {
    static public WebCounters singleton;

    void Awake()
    {
        singleton = this;
    }
    IEnumerator _Add(int id)
    {
        WWWForm form = new WWWForm();
        // A single placeholder field is added, so the request carries a non-empty form body.
        form.AddField("dummy", "dummy");

        string url = "http://www.pottery.example/counters/raise/counter/" + id + "/key/YOUR_COUNTER_KEY";

        WWW www = new WWW(url, form);
        yield return www;

        if (www.error != null)
        {
            print(www.error);
        }
        else
        {
            print(www.text);
        }
        
    }
}
