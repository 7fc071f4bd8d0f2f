/*
 * Sizes this UITexture to the UI Root panel and lays it out as one page of a horizontal strip.
 * When doClick is set, a click enables YXFrame, records LoadOnce and destroys parentRoot.
 */
using UnityEngine;

public class TextureReSetSize : MonoBehaviour
{

	public int i;
	public bool doClick;
	public GameObject parentRoot;
	void Start ()
    {
		UIPanel obj = GameObject.Find ("UI Root").GetComponent<UIPanel> ();
		GetComponent<UITexture> ().width = (int)obj.width + 2;
		GetComponent<UITexture> ().height = (int)obj.height + 5;
        // The value 999 keeps the authored position. Otherwise, i = 2 with a 1282-wide texture
        // gives x = 2564.
        if (i != 999)
        {
            transform.localPosition = new Vector3(i * GetComponent<UITexture>().width, 0, 0);
        }
        UIWrapContent wrap = GetComponentInParent<UIWrapContent>();
        if (wrap != null)
        {
            // The wrap's item spacing must equal the page width computed above so that pages tile
            // without gaps.
            wrap.itemSize = GetComponent<UITexture>().width;
            wrap.enabled = true;
        }
		if(doClick){
			UIEventListener.Get(gameObject).onClick = Click;
            GetComponentInParent<UICenterOnChild>().DragTheLastOneHandle = Click;
        }
	}

	void Click(GameObject go){
        PlayerPrefs.SetInt("LoadOnce", 1);
        YXFrame.Instanse().enabled = true;
        Destroy(parentRoot);
	}


}
