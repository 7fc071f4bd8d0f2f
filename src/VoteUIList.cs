/*
 * Adapts the generic UIList to vote entries. It estimates how many rows fit on screen and decides
 * when to prefetch the next page. It binds each VoteInfo to a VotePageItem and builds the
 * empty-result placeholder. activityId is read from the parent VotePage in Start and copied into
 * each item when the item is bound.
 */
using UnityEngine;

public class VoteUIList : UIList {

    private VoteInfo info;
    private long activityId;

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo page = GetComponentInParent<YXPageInfo>();
        float yy = panel.transform.localPosition.y;
        // The visible height is the screen minus the top and bottom bars. When the panel sits
        // below panelStartY, the negative offset shrinks that height further.
        float height = FrameConst.screenHeight - page.topbarHeight - page.bottombarHeight;
        if ((yy - panelStartY) < 0)
        {
            height = FrameConst.screenHeight - page.topbarHeight - page.bottombarHeight + (yy - panelStartY);
        }
        //超过15都为下一排
        int count = (int)height / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(height - count * (oneItemHeight + oneItemVDistance)) > 15)
        {
            count++;
        }
        return count;
    }

    void Start()
    {
        activityId = GetComponentInParent<VotePage>().activityId;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetch starts when fewer than half a page of items remain after the first visible row.
        // For example, with 40 items, one item per line, start index 25 and searchRows 40: 39 - 25
        // = 14 < 20, so it refreshes.
        return requestDatas.Count-1- screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        info = (VoteInfo)data;
        VotePageItem item = itemFrefab.GetComponent<VotePageItem>();
        if (item != null)
        {
            item.activityId = activityId;
            item.playerId = info.playerId;
            item.lab_name.text = info.name;
            // Orders 1 to 3 get a larger teal label, and the label's child labels are recolored to
            // match; every other order uses a smaller grey style.
            if (info.order > 0 && info.order < 4)
            {
                item.lab_ranking.fontSize = 48;
                item.lab_ranking.color = new Color32(48,171,152,255);
                
                for (int i = 0; i < item.lab_ranking.transform.childCount; i++)
                {
                    item.lab_ranking.transform.GetChild(i).GetComponent<UILabel>().color = new Color32(48, 171, 152, 255);
                }
                
            }
            else
            {
                item.lab_ranking.fontSize = 24;
                item.lab_ranking.color = new Color32(77, 77,77,255);
               
                for (int i = 0; i < item.lab_ranking.transform.childCount; i++)
                {
                    item.lab_ranking.transform.GetChild(i).GetComponent<UILabel>().color = new Color32(77, 77, 77, 255);
                }
               
            }
            item.lab_ranking.text =info.order.ToString();

            item.lab_voteNum.text = "票数："+info.count.ToString();
            // A missing isVote is treated as 1, which disables the vote button.
            if (info.isVote == null)
            {
                info.isVote = 1;
            }
            item.isVote = (int)info.isVote;
            // Any non-zero value disables the collider and greys the sprite; 0 enables it again.
            // Both branches set the collider and the color, so a rebind never keeps the state a
            // previous bind left.
            if (item.isVote != 0)
            {
                BoxCollider c = item.btn_vote.GetComponent<BoxCollider>();
                c.enabled = false;

                item.btn_vote.GetComponent<UISprite>().color = new Color32(82,82,82, 110);


            }
            else
            {
                BoxCollider c = item.btn_vote.GetComponent<BoxCollider>();
                // The collider takes this list component's own enabled flag.
                c.enabled = enabled;
                item.btn_vote.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
            }
           

        }

    }

    protected override void SetEmptyResultUI()
    {
        if (searchResultEmptyUi == null)
            return;

        var obj= NGUITools.AddChild(gameObject,searchResultEmptyUi);

        // The placeholder is placed half its own height plus 30 below the list origin.
        obj.transform.localPosition = new Vector3(0, -obj.GetComponent<UIWidget>().height/2-30);
        obj.transform.GetComponentInChildren<UILabel>().text = "暂无投票选手";
        UISprite s = obj.GetComponent<UISprite>();

        // Only the background sprite is hidden; the label text stays visible.
        s.enabled =false ;
    }

    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        // Image loading targets the item's Photo texture.
        return itemPrefab.GetComponentInChildren<VotePageItem>().Photo;
    }
} 
