/*
 * UIList subclass for comment rows. InitItemData writes the name (or an anonymous placeholder), a
 * floor number with relative age, and the content into the row. When status is 1, a red
 * review-failed notice replaces the content. It passes the same text to the row's
 * PinLunLabelContentClick and wires the photo to open that commenter's space. The visible row
 * count uses the screen height minus both bars. More is requested once fewer than half a page
 * remain past the first visible line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PinlunList_UIList : UIList
{
    private string name;
    private string time;
    private string content;
    private long personId;

    protected override void SetEmptyResultUI()
    {
    }

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageinfo = pageScript.gameObject.GetComponent<YXPageInfo>();
        float panelY = panel.transform.localPosition.y;
        float canShow = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight;
        int count = (int)canShow / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(canShow - count * (oneItemHeight + oneItemVDistance)) > 15)
        {// 不整除
            count++;
        }
        return count;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        return (requestDatas.Count - 1 - screenShowStartIndex * lineItemCount) < (searchRows / 2);
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        ActivityPinlunModel.ActivityPinLunItemData datas = (ActivityPinlunModel.ActivityPinLunItemData)data;
        // personId is one field shared by every row, so after binding it holds the last bound
        // row's id.
        personId = datas.personId;
        if (datas.name == null || datas.name.Equals(string.Empty))
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelName", "匿名", true, 14);
        }
        else
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelName", datas.name, false, 18);
        }
        // The content label's click component gets the commenter id for its own photo jump.
        itemFrefab.transform.FindChild("LabelContent").GetComponent<PinLunLabelContentClick>().id = datas.personId;
        string floor = "第" + datas.floor + "楼   发表于";
        long createTime = (long)datas.commentTime;
        // commentTime is read as elapsed milliseconds. 90,000,000 reaches one day (86,400,000), so
        // it shows 1 day, and 7,200,000 shows 2 hours. Exactly 3,600,000 is not above one hour, so
        // it falls to minutes and shows 60.
        if (createTime >= (1000 * 3600 * 24))
        {
            createTime = createTime / (1000 * 3600 * 24);
            floor += createTime + "天前";
        }
        else if (createTime > (1000 * 3600))
        {
            createTime = createTime / (1000 * 3600);
            floor += createTime + "小时前";
        }
        else
        {
            createTime = createTime / 60000;
            floor += createTime + "分钟前";
        }
        ObletroTool.SetChildLabelText(itemFrefab, "LabelFloorAndTime", floor, true, 14);

        // A status of 1 swaps the content for the review-failed notice, and the same choice is
        // repeated below so the detail view shows matching text.
        if (datas.status != null && datas.status == (int)1)
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelContent", "审核未通过", true, 27).color = new Color32(255, 0, 0, 255);
        }
        else
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelContent", datas.content, false, 27).color = new Color32(0, 0, 0, 255);
        }

        name = datas.name;
        time = floor;
        if (datas.status != null && datas.status == (int)1)
        {
            content = "审核未通过";
        }
        else
        {
            content = datas.content;
        }
        GameObject obj = itemFrefab.transform.FindChild("LabelContent").gameObject;
        // The detail view gets the raw name, which may be null; PinLunLabelContentClick
        // substitutes the anonymous name on click.
        obj.GetComponent<PinLunLabelContentClick>().SetTextParam(datas.name, floor, content);
        // The photo click sets personId to this row's id before reading it when tapped.
        long rowPersonId = datas.personId;
        UIEventListener.Get(itemFrefab.GetComponentInChildren<UITexture>().gameObject).onClick = delegate(GameObject go) { personId = rowPersonId; FaceClick(go); };
    }

    /// <summary>
    /// Reads whatever personId holds at call time, which the row delegate sets just before calling.
    /// </summary>
    void FaceClick(GameObject obj)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", personId);
        YXFrame.Instanse().ToPage("Mine/MySpace", data);
    }
}
