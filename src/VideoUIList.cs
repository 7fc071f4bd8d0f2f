/*
 * Layout and row-binding rules for the video list: it counts how many rows fit on screen, decides
 * when to prefetch the next page, and fills each row's labels and click target from a VideoInfo.
 */
using UnityEngine;

public class VideoUIList:UIList
{
    private VideoInfo info;
    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = gameObject.transform.parent.GetComponent<YXPageInfo>();
        float panelTop = panel.transform.localPosition.y;
        float visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight;
        // While the panel has moved less than 362 from its start, that band above the list still
        // takes screen space, so it is subtracted and the scrolled distance added back.
        if (panelTop - panelStartY < 362)
        {
            visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight - 362 + (panelTop - panelStartY);
        }
        // Rounds down, then up again if more than 15 units are left: 1020 visible with a 200
        // stride gives 5 rows and 20 left over, so 6.
        int visibleItemCount = (int)visibleHeight / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(visibleHeight - visibleItemCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            visibleItemCount++;
        }
        return visibleItemCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetch when fewer than half a page of rows lie past the first row on screen: 40 rows,
        // one per line, start row 20 and searchRows 40 gives 19 < 20, so true.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows/2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {

        info = (VideoInfo)data;
        if (info.title != null)
        {
            itemFrefab.transform.FindChild("title").GetComponent<UILabel>().text = info.title;
        }
        if (info.detail != null)
        {
            itemFrefab.transform.FindChild("detail").GetComponent<UILabel>().text = info.detail;
        }
        if (info.period != null)
        {
            itemFrefab.transform.FindChild("period").GetComponent<UILabel>().text = "第" + info.period + "期";
        }
        // The year pattern yyy prints four digits for four-digit years.
        itemFrefab.transform.FindChild("publishTime").GetComponent<UILabel>().text = TimeUtil.GetDateTime(info.publishTime).ToString("yyy-MM-dd");
        // The click component sits on the row's parent, not on the row itself.
        itemFrefab.transform.parent.GetComponent<VideoItemClick>().SetUrl(info.title,info.path);
    }
}
