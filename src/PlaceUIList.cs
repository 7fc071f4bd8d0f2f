/*
 * UIList subclass for interview places. It counts visible rows like the participant list but with
 * a margin of 9, and asks for more once fewer than half a page of items remain past the first
 * visible line. Each OrgPlace row gets a shortened name, the address, a certification badge and
 * the distance text. The id, name and map parameter go on the parent's ItemInfo and
 * PlaceItemClick.
 */
using UnityEngine;

public class PlaceUIList : UIList
{
    private OrgPlace orgPlace;
    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageinfo = gameObject.transform.parent.GetComponent<YXPageInfo>();
        float panelY = panel.transform.localPosition.y;
        float canShow = FrameConst.screenHeight - pageinfo.topbarHeight -pageinfo.bottombarHeight;
        if (panelY - panelStartY < 9)
        {
            canShow = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight - 9 + (panelY - panelStartY);
        }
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
        orgPlace = (OrgPlace)data;
        // Names longer than 12 characters keep the first 12 and get "..." appended, so a
        // 15-character name shows 12 characters plus the dots.
        if (orgPlace.NAME.Length > 12)
        {
            itemFrefab.transform.FindChild("Name").GetComponent<UILabel>().text = orgPlace.NAME.Substring(0, 12) + "...";
        }
        else
        {
            itemFrefab.transform.FindChild("Name").GetComponent<UILabel>().text = orgPlace.NAME;
        }
        itemFrefab.transform.FindChild("Address").GetComponent<UILabel>().text = orgPlace.addr;
        // The badge is shown only when labelVip is 0.
        itemFrefab.transform.FindChild("renzheng").gameObject.SetActive(orgPlace.labelVip == 0);//判断是否认证0显示
        // These go on the parent object, where PlaceItemClick reads them when a row is chosen.
        itemFrefab.transform.parent.GetComponent<ItemInfo>().ItemId = (int)orgPlace.id;
        itemFrefab.transform.parent.GetComponent<ItemInfo>().value = orgPlace.NAME;
        // The map parameter puts latitude before longitude, the reverse of the argument order used
        // for the distance text.
        itemFrefab.transform.parent.GetComponent<PlaceItemClick>().openMapParam = orgPlace.latitude + "," + orgPlace.longitude + "," +orgPlace.NAME;
        itemFrefab.transform.FindChild("Distance").GetComponent<UILabel>().text = ObletroTool.GetStringdistanceFromJWD(orgPlace.longitude,orgPlace.latitude);
    }
}
