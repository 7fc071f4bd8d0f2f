/*
 * Supplies the evaluation list's sizing and item binding to the shared list base: how many rows
 * fit on screen, when to preload more, and how each data object fills an EvaItem.
 */
using UnityEngine;

public class EvaItemUiList : UIList
{
    Evaluate info;
    public EvaluatePage evaluatePage;
    public float posy;
    public int type;

	
    protected override int GetScreenCanShowRowCount()
    {
		YXPageInfo yxpageInfo = gameObject.transform.parent.GetComponent<YXPageInfo>();
		float panelPosY = panel.transform.localPosition.y;
        float displayHeight = FrameConst.screenHeight - posy - yxpageInfo.bottombarHeight;
        // The visible height is cut to an int, then divided by the row pitch. For example, 1000
        // over 120 gives 8, and because the 40 left over exceeds 15, the count becomes 9.
        int displayCount = (int)displayHeight / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(displayHeight - displayCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            displayCount++;
        }
        return displayCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Preloads once fewer than two screens of rows remain below the first row shown.
        return GetMaxRowLines(requestDatas.Count) - screenShowStartIndex < GetScreenCanShowRowCount() * 2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        info = (Evaluate)data;
        if (pageScript==null)
        {
            P.LogGreen("pageScroipt is null");
            return;
        }
        int i = GetDataIndex(data);
        // The number shown is the data index plus one, so the list counts from 1.
        itemFrefab.GetComponent<EvaItem>().SetInfo(i+1, info);

    }

    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        return null;
    }
}
