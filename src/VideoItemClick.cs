/*
 * Stores a title and path for a video row and, on tap, opens WebPage with them unchanged; a tap
 * does nothing until SetUrl has given both non-null values.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoItemClick : MonoBehaviour {
    private string title;
    private string url;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(gameObject).onClick = Click;
	}

    public void SetUrl(string t,string path)
    {
        title = t;
        url = path;
    }

    void Click(GameObject obj)
    {
        if (url != null && title!=null)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("url",url); 
            dic.Add("title", title);
            YXFrame.Instanse().ToPage("WebPage", dic, true, true);
        }
    }
}
