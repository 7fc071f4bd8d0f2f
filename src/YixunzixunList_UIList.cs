/*
 * Layout and row-binding rules for the news list: it fits rows below a 383-high top area,
 * prefetches at half a page remaining, shows nothing for an empty result, and labels each row with
 * its type and title.
 */
using UnityEngine;

public class YixunzixunList_UIList : UIList
{
    private const int listTopHeight = 383;
    protected override void SetEmptyResultUI()
    {
        //空的数据就啥都不显示
    }

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = pageScript.gameObject.GetComponent<YXPageInfo>();
        float panelTop = panel.transform.localPosition.y;
        float visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight;
        // Until the panel scrolls past listTopHeight, that band is subtracted and the scrolled
        // distance added back; a leftover over 15 units then counts as one more row.
        if (panelTop - panelStartY < listTopHeight)
        {
            visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight - listTopHeight + (panelTop - panelStartY);
        }
        int visibleItemCount = (int)visibleHeight / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(visibleHeight - visibleItemCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            visibleItemCount++;
        }
        return visibleItemCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetch when fewer than half a page of rows remain past the first visible row.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        Yixunzixun zixun = (Yixunzixun)data;
        // The combined bracketed type and title is cut to 20 characters plus "...", so a
        // 26-character string shows as 23.
        if (("[" + zixun.type + "]" + zixun.title).Length > 20)
        {
            itemFrefab.transform.GetChild(0).GetComponent<UILabel>().text = ("[" + zixun.type + "]" + zixun.title).Substring(0, 20) + "...";
        }
        else 
        {
            itemFrefab.transform.GetChild(0).GetComponent<UILabel>().text = "[" + zixun.type + "]" + zixun.title;
        }
        // The click target gets the bare title, without the type prefix.
        itemFrefab.GetComponentInChildren<YixunzixunListItemClick>().SetUrl(zixun.title,zixun.path);
    }
}
