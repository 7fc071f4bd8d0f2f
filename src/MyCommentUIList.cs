using UnityEngine;

/// <summary>
/// 我的评论 list of MyComment (one for org ratings, one for activity comments): each row is bound by
/// its MyCommentItemClick, which can delete the row through its page.
/// </summary>
public class MyCommentUIList : UIList
{
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        itemFrefab.GetComponent<MyCommentItemClick>().Init((OrgCommet_my)data, (MyComment)pageScript);
    }

    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        return itemPrefab.GetComponent<MyCommentItemClick>().HeadPhoto;
    }
}
