/*
 * Displays one numbered evaluation entry. When tapped, it opens the entry's page in the web view
 * with sharing on.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvaItem : MonoBehaviour
{

    public UILabel indexLabel;
    public UILabel titlelabel;
    

    Evaluate evaData;
    void Start () {
	
	}

    public void SetInfo(int index,Evaluate data)
    {
        evaData = data;
        indexLabel.text = index.ToString();
        // Titles over 20 characters keep the first 20 plus an ellipsis, so 25 characters become
        // 23.
        if (evaData.title.Length > 20)
        {
            titlelabel.text = evaData.title.Substring(0, 20) + "...";
        }
        else
        {
            titlelabel.text = evaData.title;
        }
        

        // The handler is set once. Later SetInfo calls on a reused item only swap evaData, which
        // the handler reads.
        if (UIEventListener.Get(gameObject).onClick == null)
        {
            UIEventListener.Get(gameObject).onClick = ClickItem;
        }
    }

    void ClickItem(GameObject go)
    {
		Dictionary<string, object> data = new Dictionary<string, object>();
        // The relative path, with backslashes changed to forward slashes, is appended to the
        // download base path.
        data.Add("url",DownLoadPic.path + evaData.path.Replace("\\","/"));
		
        data.Add("title", evaData.title);
        data.Add("shareButton", true);
		data.Add("shareType", 0);
		
		YXFrame.Instanse().ToPage("WebPage", data);
    }
}
