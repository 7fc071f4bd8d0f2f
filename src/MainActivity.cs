/*
 * Activity home page that shows three banner textures and sends taps on them to activity pages.
 * OnOpen finds the children TextureA, TextureB and TextureC. If the caller passed a "data" list of
 * banner items, it schedules DownLoadTexture, which loads item i into texture i. Click handlers
 * are attached whether or not data was given. OnClick maps each texture to a fixed page path and,
 * for B and C, adds a title and a type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 活动页面：活动是指参与活动操作的页面,学生参与活动页面
/// </summary>
public class MainActivity : YXPage
{
    private Transform TextureA, TextureB, TextureC;
    private List<HomeGuanggaoRequestModel.HomeGuanggaoItem> param;

    public override void OnOpen(Dictionary<string, object> data)
    {
        AddTopBarChild("TopBtnMenu");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("活动");
        AddBottomBarChild("BottomMenuBar").GetComponent<BottomMenuBar>().select(BottomMenuBar.MenuBarItem.Activity);
        TextureA = gameObject.transform.FindChild("TextureA");
        TextureB = gameObject.transform.FindChild("TextureB");
        TextureC = gameObject.transform.FindChild("TextureC");

        if (data != null && data.ContainsKey("data"))
        {
            param = (List<HomeGuanggaoRequestModel.HomeGuanggaoItem>)data["data"];
            Invoke("DownLoadTexture", 0.02f);
        }
        UIEventListener.Get(TextureA.gameObject).onClick = OnClick;
        UIEventListener.Get(TextureB.gameObject).onClick = OnClick;
        UIEventListener.Get(TextureC.gameObject).onClick = OnClick;
    }

    private void DownLoadTexture()
    {
        // Both bounds cap the loop: with two banner items only TextureA and TextureB get images,
        // and items after the third are ignored.
        for (int i = 0; i < 3 && i < param.Count; i++)
        {
            P.LogGreen("i = " + i + param[i].img);
            if (i == 0)
                StartCoroutine(DownLoadPic.GetImg(param[i].img, TextureA.gameObject.GetComponent<UITexture>()));
            else if (i == 1)
                StartCoroutine(DownLoadPic.GetImg(param[i].img, TextureB.gameObject.GetComponent<UITexture>()));
            else
                StartCoroutine(DownLoadPic.GetImg(param[i].img, TextureC.gameObject.GetComponent<UITexture>()));
        }
    }

    private void OnClick(GameObject go)
    {
        string path = null;
        Dictionary<string, object> data = null;
        // TextureA opens its page with null data. B and C share one page path and differ only by
        // title and by type 1 or 2.
        if (go.Equals(TextureA.gameObject))
        {
            path = "Activity/Activity_Dream";
        }
        else if (go.Equals(TextureB.gameObject))
        {
            path = "Activity/ActivityPictureListPage";
            data = new Dictionary<string, object>();
            data.Add("title", "我要当童星");
            data.Add("type", (int)1);
        }
        else if (go.Equals(TextureC.gameObject))
        {
            path = "Activity/ActivityPictureListPage";
            data = new Dictionary<string, object>();
            data.Add("title", "艺术生训练营");
            data.Add("type", (int)2);
        }
        // A click from any other object leaves path null, so no navigation happens.
        if (path != null)
            YXFrame.Instanse().ToPage(path, data);
    }
}
