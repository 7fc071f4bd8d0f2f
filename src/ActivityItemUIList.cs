/*
 * Fills and sizes the rows of the activity search list that its base UIList drives. The base class
 * asks this subclass how many rows fit on screen, when to fetch the next page, and how to fill one
 * row from a SearchRequestModel.SearchOneData. listTopHeight must be set through SetListTopHight
 * before the list lays out, because both the visible-row count and the empty-result height
 * subtract it. Tapping a row opens the detail page, passing the row's id and the shared static
 * activity type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityItemUIList : UIList
{
    /// <summary>
    /// Height in pixels of the area above the first row. It is 0 until SetListTopHight is called.
    /// </summary>
    int listTopHeight;
    readonly UnityEngine.Color32 baoMingColor = new UnityEngine.Color32(255, 180, 0, 255);
    readonly UnityEngine.Color32 jinxingzhongColor = new UnityEngine.Color32(59, 172, 20, 255);
    readonly UnityEngine.Color32 jieshuColor = new UnityEngine.Color32(150, 150, 150, 255);
    readonly UnityEngine.Color32 feiyongColor = new UnityEngine.Color32(81, 210, 190, 255);
    readonly UnityEngine.Color32 normalColor = new UnityEngine.Color32(122, 122, 122, 255);
    readonly UnityEngine.Color32 nameColor = new UnityEngine.Color32(77, 77, 77, 255);
    public void SetListTopHight(int height)
    {
        listTopHeight = height;
    }

    /// <summary>
    /// Adds the empty-result prefab as a child and stretches its sprite to fill the screen below
    /// the top bar and listTopHeight and above the bottom bar. Any failure, such as a missing
    /// UISprite or YXPageInfo, is only logged as a warning, so the list still works without the
    /// placeholder.
    /// </summary>
    protected override void SetEmptyResultUI()
    {
        if(searchResultEmptyUi != null)
        {
            try
            {
                GameObject go = NGUITools.AddChild(gameObject, searchResultEmptyUi);
                UISprite spEmpty = go.GetComponent<UISprite>();
                YXPageInfo pageInfo = pageScript.gameObject.GetComponent<YXPageInfo>();
                spEmpty.height = (int)(FrameConst.screenHeight - pageInfo.topbarHeight -listTopHeight -pageInfo.bottombarHeight );
                
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Source +":"+e.Message);
            }
        }
    }

    /// <summary>
    /// Counts the rows that fit in the visible height. While the panel has moved less than
    /// listTopHeight from panelStartY, the top area still covers part of the screen, so that area
    /// minus the distance already scrolled is taken off.
    /// </summary>
    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = pageScript.gameObject.GetComponent<YXPageInfo>();

        float currmentPanelPosY = panel.transform.localPosition.y;

        float showHeight = FrameConst.screenHeight - pageInfo.topbarHeight -pageInfo.bottombarHeight;

        if(currmentPanelPosY - panelStartY < listTopHeight)
        {
            showHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight - listTopHeight + (currmentPanelPosY - panelStartY);
        }

        // The cast applies to showHeight before the division, so this is integer division.
        // Example: with showHeight 1000 and a row pitch of 287, cnt is 3 and the remainder is 139.
        int cnt = (int)showHeight / (oneItemHeight + oneItemVDistance);

        // A partial row taller than 15 px counts as one more row, so the example above gives 4.
        // Smaller leftovers are ignored.
        if (Mathf.Abs(showHeight - cnt * (oneItemHeight + oneItemVDistance)) > 15)
        {
            cnt = cnt + 1;
        }

        return cnt;
    }

    /// <summary>
    /// Asks for the next page once fewer than half a page of loaded items lie past the first
    /// visible index. Example: with 40 items, searchRows 50 and start index 20, 40-1-20 = 19 &lt;
    /// 25, so the result is true.
    /// </summary>
    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        return (requestDatas.Count - 1 - screenShowStartIndex < searchRows / 2);
    }
    
    /// <summary>
    /// Phase 0 shows the fee and remaining days. Phase 1 and every other phase show news and video
    /// counts and clear the remaining-days label. The date range and the star sprite are set for
    /// every phase.
    /// </summary>
    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        SearchRequestModel.SearchOneData itemData = (SearchRequestModel.SearchOneData)data;
        // Stores the row's id on the prefab so that Click can read it back from the tapped object.
        itemFrefab.GetComponent<PreFabClickParamScript>().SetClickParam(itemData.id, Click);
        //活动名称

        ObletroTool.SetChildLabelText(itemFrefab, "ActivityName", itemData.name, false, 32);
        //活动状态是 报名中
        if (itemData.phase == 0)
        {
             UILabel lbState= ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "报名中", true, 14);
            lbState.color = this.baoMingColor;
            //活动的费用文字
            ObletroTool.SetChildLabelText(itemFrefab, "LabelVarName", "费用：", true, 14);
            //活动的费用数值

            if (itemData.price != null && itemData.price != "0.0")
            {
                UILabel lbContent = ObletroTool.SetChildLabelText(itemFrefab, "LabelVarContent",itemData.price+"元", true, 14);
                lbContent.color = this.feiyongColor;
            }
            else
            {
                UILabel lbContent = ObletroTool.SetChildLabelText(itemFrefab, "LabelVarContent", "0元", true, 14);
                lbContent.color = this.feiyongColor;
            }

            
            //视频的显示
            ObletroTool.SetChildLabelText(itemFrefab, "LabelShipin", "", true, 14);

            
                ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", "剩余："+itemData.rest+"天", true, 14);
        }
        else //活动状态是 活动进行中或已结束
        {
            //新闻的显示
            ObletroTool.SetChildLabelText(itemFrefab, "LabelVarName", "新闻：", true, 14);
            UILabel lableTempV = ObletroTool.SetChildLabelText(itemFrefab, "LabelVarContent",""+itemData.newsCount, true, 14);
            lableTempV.color = this.normalColor;



            //视频的显示
            ObletroTool.SetChildLabelText(itemFrefab, "LabelShipin", "视频："+itemData.videoCount, true, 14);

            //活动状态
            if (itemData.phase == 1)
            {
                UILabel lbState= ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "进行中", true, 14);
                lbState.color = this.jinxingzhongColor;

                ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", "", true, 14);
            }
            else
            {
                
                UILabel lbState= ObletroTool.SetChildLabelText(itemFrefab, "LabelState", "已结束", true, 14);
                lbState.color = this.jieshuColor;
                ObletroTool.SetChildLabelText(itemFrefab, "LabelRest", "", true, 14);
            }
        }
        //活动的时间
        DateTime startDate = TimeUtil.GetDateTime(itemData.start_time.Value);
        DateTime endDate = TimeUtil.GetDateTime(itemData.end_time.Value);
        ObletroTool.SetChildLabelText(itemFrefab, "LabeTime", "时间：" + startDate.ToString("yyyy.MM.dd") + "~" + endDate.ToString("yyyy.MM.dd"), true, 14);

        //是否是精华活动
        itemFrefab.transform.Find("SpriteStar").gameObject.SetActive(itemData.star == 0);

    }

    /// <summary>
    /// obj is the tapped row prefab. The id comes from the param set in InitItemData, and actType
    /// is read from the shared static search parameters at tap time.
    /// </summary>
    private void Click(GameObject obj)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", obj.GetComponent<PreFabClickParamScript>().GetClickParam());
        data.Add("actType", Search_Org_Course_Experience_Activity_Param.activityType);
		YXFrame.Instanse().ToPage("ActivityDetail/ActivityDetail2", data);
    }
}
