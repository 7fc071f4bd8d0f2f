using UnityEngine;
using System.Collections.Generic;
	
public class YixunzixunListItemClick : MonoBehaviour {
	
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
			// The path is always treated as relative to the app's host.
			dic.Add("url", "http://" + Http.Instance().hostAndwp + url);
			dic.Add("title", title);
			YXFrame.Instanse().ToPage("WebPage", dic, true, true);
		}
	}
}
