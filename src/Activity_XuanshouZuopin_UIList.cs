/*
 * Fills the scrolling list of an activity's works for the production type that the owning page
 * sets through SetProductionType, and handles clicks on the items. InitItemData draws each entry
 * in requestDatas and wires its click targets according to that work's own type. Each click
 * handler maps the clicked object back to its entry. It then records a view through
 * sendViewToServer, directly or, for pictures, as the gallery reports them, and opens a photo
 * gallery, a web page or the player page. GetScreenCanShowRowCount and PreRefreshCondition tell
 * the base list how many rows fit on screen and when more data is needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用户选手活动参赛作品及我的作品列表
/// </summary>
public class Activity_XuanshouZuopin_UIList : UIList
{
    /// <summary>
    /// Height of the strip above the list. While the panel has scrolled less than this,
    /// GetScreenCanShowRowCount counts the strip's still-visible part as used space. It stays 0
    /// unless SetListTopHeight is called.
    /// </summary>
    private int listTopHeight = 0;//竖条高度
    /// <summary>
    /// Type of the whole list, set by SetProductionType. It picks the empty-state text, the texture
    /// lookup, the default texture and whether a picture click opens a gallery. Each item's own
    /// type, read in InitItemData, picks its labels and click handlers.
    /// </summary>
    private ActivityProductionType productionType;
    /// <summary>
    /// Placeholder that SetDefaultTexture puts on text items.
    /// </summary>
    public Texture textTypeDefalutTexture;

    #region UIList接口
    /// <summary>
    /// 获取屏幕可以显示多少行内容
    /// </summary>
    /// <returns></returns>
    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageinfo = this.pageScript.gameObject.GetComponent<YXPageInfo>();
        float currmentPos = this.panel.transform.localPosition.y;
        // Height between the top and bottom bars. For example, a 1334 px screen with 128 px and 98
        // px bars leaves 1108 px.
        float screenHeight = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight;
        // While the panel has moved less than listTopHeight from its start, the part of the strip
        // still on screen is taken off. With a 200 px strip and a 50 px offset, 150 px is removed.
        if (currmentPos - this.panelStartY < this.listTopHeight)
        {
            screenHeight = FrameConst.screenHeight - pageinfo.topbarHeight - pageinfo.bottombarHeight - this.listTopHeight + (currmentPos - this.panelStartY);
        }
        // Whole rows that fit, counting each item's height plus the gap below it. The float is
        // truncated before the integer division.
        int resultCount = (int)screenHeight / (this.oneItemHeight + this.oneItemVDistance);
        // A leftover of more than 15 px counts as one more, partly visible row. For example, 1000
        // px with 184 px rows gives 5 rows with 80 px left over, so 6 is returned.
        if (Mathf.Abs(screenHeight - resultCount * (this.oneItemHeight + this.oneItemVDistance)) > 15) //留15像素的余量去判断
        {
            resultCount++;
        }
        return resultCount;
    }

    /// <summary>
    /// 如果搜索结果为空时在列表中显示的UI
    /// </summary>
    protected override void SetEmptyResultUI()
    {
        // Without an empty-state prefab nothing is shown.
        if (searchResultEmptyUi == null)
        {
            return;
        }
        GameObject emptyboard = NGUITools.AddChild(this.gameObject, searchResultEmptyUi);
        // The position depends on the hosting page. On the works page the board sits half its
        // height plus 30 px below the origin. On the player detail page it sits at y = 360. Any
        // other page keeps the position AddChild gives it.
        if (this.pageScript is Activity_ZuopinPage)
        {
            emptyboard.transform.localPosition = new Vector3(0, -emptyboard.GetComponent<UIWidget>().height / 2 - 30);
        }
        else if (this.pageScript is Activity_XuanshouXiangqinPage)
        {
            emptyboard.transform.localPosition = new Vector3(0, 360);
        }
        UILabel label = emptyboard.transform.GetComponentInChildren<UILabel>();
        // Any type other than Picture or Video gets the text-works message.
        if (productionType == ActivityProductionType.Picture)
        {
            label.text = "暂无图片作品";
        }
        else if (productionType == ActivityProductionType.Video)
        {
            label.text = "暂无视频作品";
        }
        else
        {
            label.text = "暂无文字作品";
        }
        // Only the label stays visible, because the board's own background sprite is switched off.
        UISprite sprite = emptyboard.GetComponent<UISprite>();
        sprite.enabled = false;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Returns true once fewer than half of searchRows loaded entries remain past the first
        // entry of the top visible row. Example: with 60 entries, 3 per row and top row 12, 59 -
        // 36 = 23, which is below 30 when searchRows is 60, so the result is true.
        return (this.requestDatas.Count - 1 - screenShowStartIndex * this.lineItemCount) < this.searchRows / 2;
    }
    #endregion

    /// <summary>
    /// 作品列表需要一条条竖条，来一机构显示在什么位置
    /// </summary>
    /// <param name="height"></param>
    public void SetListTopHeight(int height)
    {
        this.listTopHeight = height;
    }

    /// <summary>
    /// Builds one item from a Zuopin entry. workData.type must hold a value, since reading Value of
    /// an empty nullable throws. Text works get their labels plus three click targets: the title,
    /// the whole item and the icon. Picture and video works get the texture click that
    /// PictureTypeClick handles.
    /// </summary>
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        Activity_XuanshouZuopinListModel.Zuopin workData = data as Activity_XuanshouZuopinListModel.Zuopin;
        ActivityProductionType type = (ActivityProductionType)workData.type.Value;
        //LabelPlayerName
        ObletroTool.SetChildLabelText(itemFrefab, "LabelPlayerName", workData.name, false, 8);
        if (type == ActivityProductionType.Text)
        {
            UILabel LabelTitle = ObletroTool.SetChildLabelText(itemFrefab, "LabelTitle", workData.title, false, 20);
            ObletroTool.SetChildLabelText(itemFrefab, "LabelLiulanCishu", "浏览次数：" + workData.click, true, 14);
            //title 点击
            UIEventListener.Get(LabelTitle.gameObject).onClick = this.TextTypeTitleClick;
            //貌似有点击效果
            UIEventListener.Get(itemFrefab).onClick = this.TextTypePrefabClick;
            GameObject defaultTextObject = this.ItemPrefabGetTexture(itemFrefab).gameObject;
            // The icon's GameObject name carries the player id to TextTypeFaceClick. It is reset
            // first so that an entry without a pid leaves no id behind.
            defaultTextObject.name = string.Empty;
            if (workData.pid.HasValue)
            {
                defaultTextObject.name = workData.pid.ToString();
            }
            UIEventListener.Get(defaultTextObject).onClick = this.TextTypeFaceClick; //语文性的图标点击
        }
        else
        {
            UILabel LabelTitle = ObletroTool.SetChildLabelText(itemFrefab, "LabelTitle", workData.title, false, 16);
            ObletroTool.SetChildLabelText(itemFrefab, "LabelLiulanCishu", "浏览次数：" + workData.click, true, 14);
            //图片的点击事件
            UIEventListener.Get(itemFrefab.GetComponentInChildren<UITexture>().gameObject).onClick = this.PictureTypeClick;

            UITexture texture = this.ItemPrefabGetTexture(itemFrefab);

            // Video items get the bundled placeholder loaded from Resources. Picture items are not
            // touched here.
            if (type == ActivityProductionType.Video)
            {
                texture.mainTexture = Resources.Load<Texture>("Textures/Activity/video_default");
            }
        }
    }

    //文字页面上的默认图点击事件
    private void TextTypeFaceClick(GameObject obj)
    {
        // Opens the player page only when the list is hosted by the works page. It passes that
        // page's activity id and the player id parsed from the icon's name.
        if (this.pageScript is Activity_ZuopinPage)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("activityId", (this.pageScript as Activity_ZuopinPage).GetActivityId());
            // The name is empty when the work had no pid; then no player page is opened.
            int playerId;
            if (!int.TryParse(obj.name, out playerId))
            {
                return;
            }
            args.Add("playerId", playerId);
            YXFrame.Instanse().ToPage("Activity_XuanshouXiangqingPage", args, false, false);
        }
    }

    //点击文字页面的某条数据
    private void TextTypePrefabClick(GameObject obj)
    {
        // Maps the clicked item back to its entry. -1 means no match, and the click then does
        // nothing.
        int index = this.GetDataIndexFromGameObject(obj);

        if (index != -1)
        {
            Activity_XuanshouZuopinListModel.Zuopin workData = this.requestDatas[index].data as Activity_XuanshouZuopinListModel.Zuopin;
            // The view is recorded before the text opens. With no id, sendViewToServer posts
            // nothing and no page opens.
            this.sendViewToServer(workData.id);

            if (workData.id.HasValue)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                // The text work is shown in WebPage from the host's openText.do address with the
                // work id.
                args.Add("url", "http://" + Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id=" + workData.id);
                args.Add("title", workData.title);
                YXFrame.Instanse().ToPage("WebPage", args, true, true);
            }
        }
    }

    private void TextTypeTitleClick(GameObject obj)
    {
        // The label's parent is taken as the item, so the title label must be a direct child of
        // the item for the index lookup to match.
        GameObject gameObj = obj.transform.parent.gameObject;
        int index = this.GetDataIndexFromGameObject(gameObj);

        if (index != -1)
        {
            Activity_XuanshouZuopinListModel.Zuopin workData = this.requestDatas[index].data as Activity_XuanshouZuopinListModel.Zuopin;
            // From here the flow matches TextTypePrefabClick: record the view, then open the text
            // in WebPage.
            this.sendViewToServer(workData.id);

            if (workData.id.HasValue)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("url", "http://" + Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id=" + workData.id);
                args.Add("title", workData.title);
                YXFrame.Instanse().ToPage("WebPage", args, true, true);
            }
        }
    }

    /// <summary>
    /// Posts the work id to view.do with no result handlers, so the outcome is not checked. A null
    /// id sends nothing.
    /// </summary>
    private void sendViewToServer(int? workId)
    {
        if (workId.HasValue)
        {
            Dictionary<string, object> httpPostDictionary = new Dictionary<string, object>();
            httpPostDictionary.Add("workId", workId.Value);
            Http.Post<PersionAccountHttpPostModel>(string.Empty, "PlayerPhaseWork/view.do", httpPostDictionary, null, null, null, false, null, .3f);
        }
    }

    //查看浏览量
    private void viewZuoPinSuccCallback(ResultModel result)
    {
    }

    //点击图片 和 视频类型和文本类型的图片
    private void PictureTypeClick(GameObject obj)
    {
        // The clicked texture's parent is taken as the item.
        GameObject itemObject = obj.transform.parent.gameObject;
        int index = this.GetDataIndexFromGameObject(itemObject);

        if (index == -1)
        {
            return;
        }

        Activity_XuanshouZuopinListModel.Zuopin workData = this.requestDatas[index].data as Activity_XuanshouZuopinListModel.Zuopin;

        // Picture lists open a gallery over every loaded entry's content, in requestDatas order,
        // so the clicked index is also the gallery position. Views are then posted from
        // SeePictureProductCallback rather than here. Other list types record the view at once and
        // play the content path through play.do in WebPage.
        if (this.productionType == ActivityProductionType.Picture)
        {
            List<string> urlList = new List<string>();
            for (int i = 0; i < this.requestDatas.Count; i++)
            {
                urlList.Add((this.requestDatas[i].data as Activity_XuanshouZuopinListModel.Zuopin).content);
            }
            YXFrame.Instanse().ShowPhotoGround(urlList, index, this.SeePictureProductCallback);
        }
        else
        {
            this.sendViewToServer(workData.id);

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("title", workData.title);
            args.Add("url", "http://" + Http.Instance().hostAndwp + "play.do?path=" + workData.content);
            YXFrame.Instanse().ToPage("WebPage", args, true, true);
        }
    }

    private void SeePictureProductCallback(int index)
    {
        // Indices outside the loaded entries are ignored. Otherwise the view of the entry at that
        // gallery position is posted.
        if (index < 0 || index >= this.requestDatas.Count)
        {
            return;
        }
        Activity_XuanshouZuopinListModel.Zuopin workData = this.requestDatas[index].data as Activity_XuanshouZuopinListModel.Zuopin;
        this.sendViewToServer(workData.id);
    }

    protected override UITexture ItemPrefabGetTexture(GameObject itemPrefab)
    {
        // Text items keep their icon texture on the first child of the item's first child, so this
        // lookup depends on that layout. Other types use the first UITexture found under the item.
        if (this.productionType == ActivityProductionType.Text)
        {
            UITexture texture_mask = itemPrefab.transform.GetChild(0).GetChild(0).gameObject.GetComponent<UITexture>();
            return texture_mask;
        }
        return itemPrefab.GetComponentInChildren<UITexture>();
    }

    protected override void SetDefaultTexture(GameObject itemPrefab, object data)
    {
        UITexture tex = this.ItemPrefabGetTexture(itemPrefab);
        if (tex == null)
        {
            return;
        }
        // Text items show the inspector placeholder and picture items are cleared. Video items
        // keep the placeholder that InitItemData set.
        if (this.productionType == ActivityProductionType.Text)
        {
            tex.mainTexture = this.textTypeDefalutTexture;
        }
        else if (this.productionType == ActivityProductionType.Picture)
        {
            tex.mainTexture = null;
        }
    }

    #region 设置列表类型
    public void SetProductionType(ActivityProductionType type)
    {
        // Must be called before the list is initialised and filled, because texture lookup and the
        // empty-state text read it.
        this.productionType = type;
    }
    #endregion
}
