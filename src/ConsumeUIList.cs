/*
 * Adapts the shared list to order rows. It estimates how many rows fit on screen and always allows
 * the priority pre-refresh. It hands each data record to that row's ConsumeItemClick together with
 * the owning MyConsume.
 */
using UnityEngine;

public class ConsumeUIList : UIList
{

    public MyConsume script;
    private MyConsumeInfo consumeInfo;
    protected override int GetScreenCanShowRowCount()
	{
        YXPageInfo pageInfo = gameObject.transform.parent.GetComponent<YXPageInfo>();


        float cy = panel.transform.localPosition.y;


        float screenCanShowFullHeight = FrameConst.screenHeight - pageInfo.topbarHeight;


        if (cy - panelStartY < 0)
        {
            screenCanShowFullHeight = (FrameConst.screenHeight - pageInfo.topbarHeight) + (cy - panelStartY);
        }

        // Rows are the visible height divided by the row pitch, plus one when more than 15 is left
        // over: height 1100 with pitch 200 gives 5 rows and 100 left over, so 6.
        int result = (int)screenCanShowFullHeight / (oneItemHeight + oneItemVDistance);


        if (Mathf.Abs((screenCanShowFullHeight - result * (oneItemHeight + oneItemVDistance))) > 15f)
        {
            result = result + 1;
        }

        return result;
        
	}
    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        return (requestDatas.Count - 1 - screenShowStartIndex * lineItemCount) < searchRows / 2;
	}
    protected override bool PreRefreshPriorityCondition()
    {
        return true;
    }
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
    consumeInfo = (MyConsumeInfo)data;
    itemFrefab.transform.GetComponent<ConsumeItemClick>().Init(consumeInfo,script);
     
    }
    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        return itemPrefab.transform.GetComponent<ConsumeItemClick>().img;
    }
}
