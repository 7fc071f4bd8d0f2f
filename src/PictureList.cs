/*
 * UIList subclass for activity picture tiles. It counts visible rows from the screen height below
 * the top bar. It asks for more once fewer than half a page of loaded items remain past the first
 * visible line. Tiles with phase 2 are tinted grey, and other tiles are shown in full colour.
 * During an update the star and bottom background are hidden. After the main texture shows, the
 * background returns, and the star appears only when labelStar is 0.
 */
using UnityEngine;

public class PictureList : UIList
{
    protected override void SetEmptyResultUI()
    {
    }

    protected override int GetScreenCanShowRowCount()
    {
        // Unlike the participant and comment lists, only the top bar height is subtracted here.
        YXPageInfo pageinfo = pageScript.gameObject.GetComponent<YXPageInfo>();
        float panelY = panel.transform.localPosition.y;
        float canShow = FrameConst.screenHeight - pageinfo.topbarHeight;
        int count = (int)canShow / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(canShow - count * (oneItemHeight + oneItemVDistance)) > 15)
        {// 不整除
            count++;
        }
        return count;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // With searchRows 20, 30 loaded items, a first visible line of 3 and 4 items per line:
        // 30-1-12 = 17, which is not below 10, so no prefetch yet.
        return (requestDatas.Count - 1 - screenShowStartIndex * lineItemCount) < (searchRows / 2);
    }
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        ActivityListModel.ActivityListItemData activityData = (ActivityListModel.ActivityListItemData)data;
        ActivityPictureListItemClick click = itemFrefab.GetComponentInChildren<ActivityPictureListItemClick>();
        // 去图片texture对象处理灰色
        UITexture tj;
        click.SetId((long)activityData.id);
        tj = itemFrefab.transform.FindChild("TextureMain").GetComponent<UITexture>();
        if (tj != null)
        {
            // Phase 2 tiles get the grey tint both on the texture and as WidgetPressColor's first
            // colour. The second colour is the same in both branches.
            if (activityData.phase != null && activityData.phase == 2)
            {
                tj.color = new Color(0.4f, 0.4f, 0.4f);
                tj.gameObject.GetComponent<WidgetPressColor>().SetColor(new Color(0.4f, 0.4f, 0.4f), new Color(0.9f, 0.8f, 0.6f));
            }
            else
            {
                tj.color = new Color(1, 1, 1);
                tj.gameObject.GetComponent<WidgetPressColor>().SetColor(new Color(1, 1, 1), new Color(0.9f, 0.8f, 0.6f));
            }
        }
    }

    protected override void BeginUpdateItem(GameObject itemObject)
    {
        UITexture texture = itemObject.GetComponentInChildren<UITexture>();
        if (texture != null)
        {
            texture.transform.FindChild("SpriteStar").gameObject.SetActive(false);
        }
        itemObject.transform.FindChild("SpriteBottomBg").gameObject.SetActive(false);
    }

    protected override void AfterShowMainTexture(GameObject itemObject, object itemData)
    {
        itemObject.transform.FindChild("SpriteBottomBg").gameObject.SetActive(true);
        // itemData here is the wrapping UIListItemDataStruct, whereas InitItemData receives the
        // inner data object directly.
        byte? labelStar = ((ActivityListModel.ActivityListItemData)((UIListItemDataStruct)itemData).data).labelStar;
        UITexture tj_flag = itemObject.GetComponentInChildren<UITexture>();
        //是否推荐
        if (tj_flag != null)
        {
            // The star shows only when labelStar has a value and it equals 0; null hides it.
            tj_flag.transform.FindChild("SpriteStar").gameObject.SetActive(labelStar != null && labelStar == (byte)0);
        }
    }
}
