/*
 * Lays out banner images and matching position dots, then keeps the dots in step with whichever
 * image is centered. SetNum clones the first image and the first dot num-1 times and appends the
 * clones to texList and stateList. It also hands texList to BannerScript so clicks resolve to an
 * index. SetParam and DownLoadTexture forward to the BannerScript on bannerObject, and Update
 * polls the centered object every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerSelectState : MonoBehaviour
{
    public delegate void ClickDelegate(int index);
    public UICenterOnChild Container;
    public List<GameObject> texList;
    public List<GameObject> stateList;
    public GameObject State;
    GameObject centerObj;
    public GameObject bannerObject;
    /// <summary>
    /// The centered image's index in texList picks which dot gets the larger selected sprite. If
    /// the centered object is not in texList, no dot changes.
    /// </summary>
    void Update()
    {
        centerObj = Container.centeredObject;
        for (int i = 0; i < texList.Count; i++)
        {
            if (centerObj == texList[i])
            {
                for (int index = 0; index < stateList.Count; index++)
                {
                    if (i == index)
                    {
                        UISprite go = stateList[index].GetComponent<UISprite>();
                        go.spriteName = "按钮-轮播图-选中";
                        go.SetDimensions(19, 18);
                    }
                    else
                    {
                        UISprite go = stateList[index].GetComponent<UISprite>();
                        go.spriteName = "按钮-轮播图-未选中";
                        go.SetDimensions(15, 14);
                    }
                }
                break;
            }
        }
    }
    void Awake()
    {
        
    }
    public void SetNum(int num)
    {
        Container.picNum = num;
        // Dots span (num-1)*36 units centered on zero. For num 3 the margin is 72, the first dot
        // sits at -36 and the clones at 0 and 36. Their y uses integer half the first image's
        // height, placing them 29 units above its bottom edge: for height 300, y is -(150-29) =
        // -121.
        float margin = (num-1)*36;
        for (int i = 0; i < num-1; i++)
        {

            GameObject go = NGUITools.AddChild(State.gameObject, stateList[0]);
            stateList.Add(go);
            Vector3 pos = go.transform.localPosition;
            pos.x = (i + 1) * (margin / (num - 1)) - margin / 2;
            pos.y = -1 * (texList[0].GetComponent<UITexture>().height / 2 - 29);
            go.transform.localPosition = pos;
        }
        Vector3 pos1 = stateList[0].transform.localPosition;
        pos1.x = -margin / 2;
        pos1.y = -1 * (texList[0].GetComponent<UITexture>().height / 2 - 29);
        stateList[0].transform.localPosition = pos1;
        BannerScript bs = bannerObject.GetComponent<BannerScript>();
        for (int i = 0; i < num-1; i++)
        {
            // Image clones are laid 720 units apart to the right of the first image, at 720 and
            // 1440 for num 3.
            GameObject go = NGUITools.AddChild(Container.gameObject,texList[0]);
            Vector3 pos = go.transform.localPosition;
            pos.x = (i + 1) * 720;
            go.transform.localPosition = pos;
            texList.Add(go);
            UIEventListener.Get(go).onClick = bs.FocuClick;
        }
        UIEventListener.Get(texList[0]).onClick = bs.FocuClick;
        // BannerScript.SetBanner clears imgList, so calling SetParam after this step empties the
        // list again.
        bs.imgList.AddRange(texList);
        
    }
    public void SetParam(float height = 0,ClickDelegate click=null)
    {
       BannerScript bs = bannerObject.GetComponent<BannerScript>();
       if (bs != null)
       {
           bs.SetBanner(height, click);
       }
        
    }

    public void DownLoadTexture(int index,string path,System.Action callBack = null)
    {
        BannerScript bs = bannerObject.GetComponent<BannerScript>();
        if (bs != null)
        {

            UITexture img = bs.GetTexture(index);
            // Textures whose own GameObject is inactive are skipped, and the callback then never
            // runs.
            if (img != null && img.gameObject.activeSelf)
            {
                StartCoroutine(DownLoadPic.GetImg(path,img,callBack));
            }
        }
    }
}
