/*
 * UIList subclass for participant rows. It works out the visible row count from the screen height
 * and decides when to prefetch. It also shows an empty-result notice, and binds each row through
 * ParticipantUserItemClick using the activity id the page sets.
 */
using UnityEngine;

public class ParticipantUserUIList : UIList
{
    private ParticUser particUser;
    public long actId;

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageinfo = gameObject.transform.parent.GetComponent<YXPageInfo>();
        float panelY = panel.transform.localPosition.y;
        float canShow = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight;
        // While the panel has scrolled less than 43 from its start, 43 minus that offset is taken
        // off the visible height. For example, an offset of 10 removes 33.
        if (panelY - panelStartY < 43)
        {
            canShow = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight - 43 + (panelY - panelStartY);
        }
        // The height is truncated to int before dividing, and a remainder over 15 counts one more,
        // partly visible row. For example, a pitch of 100 and a height of 650 give 6 rows plus 1,
        // so 7.
        int count = (int)canShow / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(canShow - count * (oneItemHeight + oneItemVDistance)) > 15)
        {// 不整除
            count++;
        }
        return count;
    }

    protected override void SetEmptyResultUI()
    {
        if (searchResultEmptyUi == null)
            return;
        GameObject obj = NGUITools.AddChild(gameObject, searchResultEmptyUi);
        obj.transform.localPosition = new Vector3(0, -obj.GetComponent<UIWidget>().height / 2-30);
        obj.transform.GetComponentInChildren<UILabel>().text = "暂无参与用户";
        UISprite sprite = obj.GetComponent<UISprite>();
        sprite.enabled = false;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetches when the items left after the first visible line are at least half a page but
        // fewer than a full page. With searchRows 80, that means between 40 and 79.
        return (requestDatas.Count - 1 - screenShowStartIndex * lineItemCount) >= (searchRows / 2)
            && (requestDatas.Count - 1 - screenShowStartIndex * lineItemCount) < searchRows;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        particUser = (ParticUser)data;
        // actId must be set before rows are bound, since each row copies it at that moment.
        itemFrefab.GetComponent<ParticipantUserItemClick>().SetData(particUser, actId);
    }

    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        return itemPrefab.GetComponent<ParticipantUserItemClick>().Photo;
    }
}
