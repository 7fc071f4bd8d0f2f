/*
 * Adapts UIList to the ranking page: it estimates how many rows fit between the top and bottom
 * bars, decides when to prefetch, and binds each Fan to a RankListItemClick row and its photo
 * texture.
 */
using UnityEngine;

public class RankUIList : UIList
{
    private Fan fan;

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo yxpInfo = gameObject.transform.parent.GetComponent<YXPageInfo>();

        float scrollViewHeight = panel.transform.localPosition.y;

        // The visible height is the screen minus the page's top and bottom bars.
        float scrollBarHeight = FrameConst.screenHeight - yxpInfo.topbarHeight - yxpInfo.bottombarHeight;

        // While the panel sits less than 9 units past its start, the height is cut by 9 and
        // adjusted by that offset. At offset 0 the height is just 9 smaller.
        if (scrollViewHeight - panelStartY < 9f)
        {
            scrollBarHeight = FrameConst.screenHeight - yxpInfo.topbarHeight - yxpInfo.bottombarHeight - 9f + (scrollViewHeight - panelStartY);
        }
        int lineCount = (int)(scrollBarHeight / (oneItemHeight + oneItemVDistance));

        // A partial row more than 15 units tall counts as a row. Example: height 730 and 100 per
        // row give 7 rows with 30 left over, so 8.
        if (Mathf.Abs(scrollBarHeight - lineCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            lineCount++;
        }
        return lineCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetch when fewer than half of searchRows remain after the first visible row. Example:
        // 50 items, one per row, start row 30: 49 - 30 = 19, which is under 25 if searchRows is
        // 50.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        fan = (Fan)data;
        itemFrefab.GetComponent<RankListItemClick>().Init(fan);
    }
    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        return itemPrefab.GetComponent<RankListItemClick>().Photo;
    }
}
