/*
 * Binds activity search results into list rows and tunes the list's paging for a list that sits
 * under a header of adjustable height. The count of rows that fit on screen takes off whatever
 * part of that header is still visible. Another request is triggered once fewer than half a page
 * of loaded rows remain past the first visible one. Each row is filled and coloured according to
 * its status text. Tapping a row opens the activity detail page with the id stored on that row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiviyUIList : UIList
{
    int listTopHeight;
    /// <summary>
    /// Label colours chosen in InitItemData: baoMingColor for "报名中", jinxingzhongColor for "进行中",
    /// jieshuColor for any other status, and normalColor for the news count.
    /// </summary>
    private Color32 baoMingColor = new Color32(255, 180, 0, 255);
    private Color32 jinxingzhongColor = new Color32(59, 172, 20, 255);
    private Color32 jieshuColor = new Color32(150, 150, 150, 255);
    private Color32 feiyongColor = new Color32(81, 210, 190, 255);
    private Color32 normalColor = new Color32(122, 122, 122, 255);
    private Color32 nameColor = new Color32(77, 77, 77, 255);
    public void SetListTopHight(int height)
    {
        listTopHeight = height;
    }

    //设置为列表为空
    protected override void SetEmptyResultUI()
    {
        if (searchResultEmptyUi != null)
        {
            try
            {
                GameObject go = NGUITools.AddChild(this.gameObject, searchResultEmptyUi);
                // Needs a UIWidget on the widget's root and a child named Btn below it; if either
                // is missing, the catch below logs a warning and the empty view stays partly set
                // up.
                go.transform.localPosition = new Vector3(0, -go.GetComponent<UIWidget>().height / 2 - 30);
                // Only the My_Join_Collect_ActivityPage view of My_activity keeps the button
                // working, leading to the activity main page. Everywhere else the button's
                // collider is turned off, so taps do nothing.
                if (pageScript is My_activity && (pageScript as My_activity).pageType == My_activity.ActivityPageType.My_Join_Collect_ActivityPage)
                {
                    UIEventListener.Get(go.transform.FindChild("Btn").gameObject).onClick = MyPage_EmptyResultBtnClick;
                }
                else
                {
                    go.transform.FindChild("Btn").gameObject.GetComponent<BoxCollider>().enabled = false;
                }

            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Source + ":" + e.Message);
            }

        }
    }

    void MyPage_EmptyResultBtnClick(GameObject go)
    {
        PageJump.ToPage("Activity/ActivityMainPage");
    }

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = pageScript.gameObject.GetComponent<YXPageInfo>();

        float panelYPos = panel.transform.localPosition.y;



        float screenShowHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight;
        // While the panel has scrolled less than listTopHeight past its start, part of the header
        // still covers the screen. The visible height is therefore reduced by listTopHeight minus
        // the distance scrolled.
        if (panelYPos - panelStartY < listTopHeight)
        {
            screenShowHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight - listTopHeight + (panelYPos - panelStartY);
        }

        // Example: 1030 units visible, with 180-high items and 20-unit gaps, gives 5 full rows.
        // The 30-unit remainder is over 15, so a sixth, partly shown row is counted.
        int rowCount = (int)screenShowHeight / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(screenShowHeight - rowCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            rowCount++;
        }

        return rowCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // True once fewer than half a page remains after the first visible row. With 50 rows
        // loaded and searchRows 20, a start index of 40 leaves 9, which is below 10.
        return requestDatas.Count - 1 - screenShowStartIndex < (searchRows / 2);
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        var obj = (SearchRequestModel.SearchOneData)data;

        itemFrefab.GetComponent<PreFabClickParamScript>().SetClickParam(obj.id, Click);

        ObletroTool.SetChildLabelText(itemFrefab, "ActivityName", obj.name);
        if (obj.current == "报名中")
        {
            var state = ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "报名中", true);
            state.color = baoMingColor;
            ObletroTool.SetChildLabelText(itemFrefab, "LabelVarName", "费用：", true);
            if (obj.amount == null)
            {
                // A missing fee is written back as 0 on the data object itself, so the row shows
                // "0元".
                obj.amount = 0;
            }
            state = ObletroTool.SetChildLabelText(itemFrefab, "LabelVarContent", obj.amount + "元", true);
            ObletroTool.SetChildLabelText(itemFrefab, "LabelShipin", string.Empty, true);
            ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", "剩余：" + obj.rest + "天", true);
        }
        else
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelVarName", "新闻：", true);
            var content = ObletroTool.SetChildLabelText(itemFrefab, "LabelVarContent", string.Empty + obj.newsCount, true);
            content.color = normalColor;
            ObletroTool.SetChildLabelText(itemFrefab, "LabelShipin", "视频：" + obj.videoCount, true);
            if (obj.current == "进行中")
            {
                UILabel state = ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "进行中", true);
                state.color = jinxingzhongColor;
                ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", string.Empty, true);
            }
            else
            {
                UILabel state = ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "已结束", true);
                state.color = jieshuColor;
                ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", string.Empty, true);
            }
        }
        var startTime = TimeUtil.GetDateTime(obj.start_time.Value);
        var endTime = TimeUtil.GetDateTime(obj.end_time.Value);
        ObletroTool.SetChildLabelText(itemFrefab, "LabeTime", "时间：" + startTime.ToString("yyyy.MM.dd") + "~" + endTime.ToString("yyyy.MM.dd"), true);
        // The star marker is shown only when star equals 0.
        itemFrefab.transform.Find("SpriteStar").gameObject.SetActive(obj.star == 0 && obj.star != null);

    }

    private void Click(GameObject obj)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The id was stored on the row by InitItemData through SetClickParam.
        data.Add("id", obj.GetComponent<PreFabClickParamScript>().GetClickParam());
        YXFrame.Instanse().ToPage("ActivityDetail/ActivityDetail2", data);
    }
}
