/*
 * Drives the album grid on top of UIList. It works out how many rows fit the screen, decides when
 * to ask the page for more data, and fills each tile through AlbumItem.SetInfo. It also shows or
 * hides every tile's delete button and dims the first-line special child while the page is in edit
 * mode, reading IsEdit from mineAlbumScript, which the page assigns before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumItemList : UIList
{
    PersonPhoto info;

    [HideInInspector]
    public MineAlbum mineAlbumScript;

    public float posy = 14;

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageinfo = this.gameObject.transform.parent.parent.GetComponent<YXPageInfo>();

        float y = panel.transform.localPosition.y;
        float height = FrameConst.screenHeight - this.posy - pageinfo.topbarHeight;
        // Counts whole rows in the free height and adds one when the leftover exceeds 15 units;
        // for example, a height of 1000 with 239 per row gives 4 rows with 44 left over, so the
        // result is 5.
        int rowcount = (int)height / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(height - (rowcount * (oneItemHeight + oneItemVDistance))) > 15)
        {
            rowcount = rowcount + 1;
        }
        return rowcount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Asks for more data once fewer than three screens of rows remain; with 20 rows and 5 per
        // screen, this turns true at start index 6.
        return GetMaxRowLines(requestDatas.Count) - screenShowStartIndex < GetScreenCanShowRowCount() * 3;
    }

    protected override bool PreRefreshPriorityCondition()
    {
        return true;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        info = (PersonPhoto)data;
        int index = GetDataIndex(data);
        List<string> smalllist = GetTextureList();
        if (pageScript == null)
        {
            P.LogGreen("pageScroipt is null");
            return;
        }
        itemFrefab.GetComponent<AlbumItem>().SetInfo(info,mineAlbumScript,index,smalllist);
    }

    List<string> GetTextureList()
    {
        List<string> list = new List<string>();
        foreach (UIListItemDataStruct p in requestDatas)
        {
            list.Add(p.img);
        }
        return list;
    }

    protected override void PrefabItemExtralUIAction(GameObject preFabItem, UIListItemDataStruct structData, int uiAction)
    {
        // Action 0 shows the delete button and any other value hides it; MineAlbum passes 0 on
        // entering edit mode and 1 on leaving it.
        if (uiAction == 0)
        {
            preFabItem.GetComponent<AlbumItem>().DeleteBtn.SetActive(true);
        }
        else
        {
            preFabItem.GetComponent<AlbumItem>().DeleteBtn.SetActive(false);
        }
    }

    public void SetAlbumState()
    {
        if (mineAlbumScript.IsEdit)
        {
            // While editing, the first special child stops taking taps and is drawn at half alpha.
            firstLineSpecialChildren[0].GetComponent<BoxCollider>().enabled = false;
            firstLineSpecialChildren[0].GetComponent<UIWidget>().alpha = 0.5f;
        }
        else
        {
            firstLineSpecialChildren[0].GetComponent<BoxCollider>().enabled = true;
            firstLineSpecialChildren[0].GetComponent<UIWidget>().alpha = 1;
        }
    }

    protected override void FirstLineSpecitalItemsSetParam()
    {
        if (firstLineSpecialChildren == null || firstLineSpecialChildren.Count == 0)
        {
            return;
        }
        foreach (GameObject a in firstLineSpecialChildren)
        {
            a.GetComponent<UploadPhoto>().mineAlbumScript = mineAlbumScript;


        }
    }
}
