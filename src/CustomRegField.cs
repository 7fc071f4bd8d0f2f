/*
 * Hooks a registration field row into the current page's scrolling body and reports its name and
 * entered text. On Start, every BoxCollider under the row, inactive ones included, gets a
 * YXBodyScrollViewDrag aimed at the body's scroll view, plus a UIDragScrollView if it has none, so
 * dragging on the field scrolls the page. SetInfo fills the name label, and GetInfo reads both
 * labels back as a JSON key/value fragment.
 */
using UnityEngine;

public class CustomRegField : MonoBehaviour {

	public UILabel fieldNameLabel;

	public UILabel fieldContent;

	// Use this for initialization
	void Start () {

		UIScrollView scrollview = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView.GetComponent<UIScrollView>();

		BoxCollider[] colliders = this.gameObject.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider boxCollider in colliders)
		{
			if(boxCollider.gameObject.GetComponent<UIDragScrollView>() == null)
			{
				UIDragScrollView dragview = boxCollider.gameObject.AddComponent<UIDragScrollView>();
				dragview.scrollView = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
			}
			YXBodyScrollViewDrag drag = boxCollider.gameObject.AddComponent<YXBodyScrollViewDrag>();
			drag.scrollView =YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView;
		}

	}

	public void SetInfo(string fieldName)
	{
		fieldNameLabel.text = fieldName;
	}

	public string GetInfo()
	{
		// Produces "name":"content" with both texts escaped as JSON strings.
		return Newtonsoft.Json.JsonConvert.ToString(fieldNameLabel.text)+":"+Newtonsoft.Json.JsonConvert.ToString(fieldContent.text);
	}

	void Update () {
	
	}
}
