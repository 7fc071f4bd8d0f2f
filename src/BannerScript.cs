/*
 * Sizes a horizontally scrolling banner and maps the centered image to an index for a click
 * callback. SetBanner clears imgList, so it must run before BannerSelectState.SetNum fills that
 * list. FocuClick then looks up the centered child in imgList and passes its position to the
 * stored delegate, or -1 when the child is not in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerScript : MonoBehaviour {
    public GameObject bannerScrollViewer;
    public GameObject bannerContainer;
    public GameObject bannerFocus;
    public List<GameObject> imgList = new List<GameObject>();
    BannerSelectState.ClickDelegate clickDelegate;
   
    int num = 3;
    public void SetBanner(float height = 0, BannerSelectState.ClickDelegate click=null)
    {
        clickDelegate = click;
        // A height of zero stands for the default of 300.
        if (height == 0)
        {
            height = 300;
        }
        imgList.Clear();
        // Only the clip height changes. The current clip width is kept, and the clip is
        // re-centered at 0,0.
        float x = bannerScrollViewer.GetComponent<UIPanel>().clipRange.z;
        bannerScrollViewer.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, x, height);
        bannerScrollViewer.GetComponent<UIScrollView>().ResetPosition();
       
        for (int i = 0; i < bannerContainer.transform.childCount; i++)
        {
            GameObject go = bannerContainer.transform.GetChild(i).gameObject;
            UITexture img = go.GetComponent<UITexture>();
            img.height =(int)(height);
        }
        // Toggling the object off and on makes Unity call OnDisable and OnEnable on its
        // components.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    void SetFocous()
    {
        bannerFocus.GetComponent<BannerFocusScript>().SeFocus(num);
        bannerContainer.GetComponent<UICenterOnChild>().onFinished = () =>
        {
            GameObject centerObj = bannerContainer.GetComponent<UICenterOnChild>().centeredObject;
            int index = imgList.IndexOf(centerObj);
            bannerFocus.GetComponent<BannerFocusScript>().ChangeStatus(index);

        };
    }
    public void FocuClick(GameObject obj)
    {
        if(clickDelegate!=null){
            GameObject centerObj = bannerContainer.GetComponent<UICenterOnChild>().centeredObject;
            int index = imgList.IndexOf(centerObj);
            P.LogGreen("index = " + index+ "imgListcount = "+imgList.Count);
           
            clickDelegate(index);
        }
    }
    /// <summary>
    /// Reads the child at index directly, so the index must be within the container's child count.
    /// </summary>
    public UITexture GetTexture(int index)
    {
        GameObject go = bannerContainer.transform.GetChild(index).gameObject;
        UITexture img = go.GetComponent<UITexture>();
        return img;
    }
}
