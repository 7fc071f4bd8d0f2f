/*
 * Opens an in-app WebPage for one timeline item when it is clicked. TimerShaftUIList.InitItemData
 * fills in the item's url and title.
 */
using UnityEngine;

public class TimerShaftItemClick : MonoBehaviour {
	
	public UILabel Details;
	public string DetailsTxt;
	public GameObject ShowDetails;
	public int length;
	public string url;
	public string title;
	
	private GameObject showObj;




	void Start () {

		// The click handler is registered on this item's own GameObject.
		UIEventListener.Get(gameObject).onClick = Click;
	}

	private void Click(GameObject obj)
	{
		var dic = new System.Collections.Generic.Dictionary<string, object>();
		dic.Add("url","Http://" + Http.Instance().hostAndwp + url);
		Debug.LogError(dic["url"]);
		dic.Add("title", title);
		YXFrame.Instanse().ToPage("WebPage",dic,true,true);
	}

	private void DestroyThis(GameObject go)
	{
		Destroy (showObj);
	}
}
