/*
 * Page body: AddPage instantiates a page prefab under subPageContainer and runs its ExecuteOpen
 * coroutine on this object; HeightResize offsets the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

public class YXBody : MonoBehaviour {

	public GameObject subPageContainer;
	public GameObject scrollView;
	public GameObject page;
    public GameObject DragScrollView;

	public void AddPage(int pageKey,GameObject pagePrefab,string path, Dictionary<string, object> data, YXPageRoot pageRoot)
	{
		page = NGUITools.AddChild (subPageContainer, pagePrefab);
		YXPage _page = page.GetComponent<YXPage> ();
        StartCoroutine(_page.ExecuteOpen(pageKey, path, data, pageRoot));
	}

	//调整高度
	public void HeightResize(float topbarHeight)
	{
			// Half the design screen height minus the top bar, e.g. 1280/2 - 91 = 549.
			float h = FrameConst.screenHeight / 2.0f - topbarHeight;
			scrollView.GetComponent<YXBodyScrollView> ().SetOffsetY (h);
	}





}
