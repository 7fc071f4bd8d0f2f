/*
 * Binds wallet transaction rows: time, transaction type with a status suffix for type 3, order
 * number, a name chosen by type and platform, and a signed amount colored by its sign. The
 * top-area height in the screen-fit count comes from SetListTopHight and is 0 until it is called.
 */
using UnityEngine;
using System;

public class ZhangdanItemUIlist : UIList
{
	private int listTopHeight;
	/// <summary>
	/// Green for op "+" and red for any other op.
	/// </summary>
	private Color32 chongZhiTextColor = new Color32(43, 158, 45, 255);
	private Color32 xiaofeiTextColor = new Color32(255, 0, 0, 255);

	public void SetListTopHight(int height)
	{
		listTopHeight = height;
	}
    protected override void SetEmptyResultUI()
    {
        //空的数据就啥都不显示
    }

    protected override int GetScreenCanShowRowCount()
    {
        YXPageInfo pageInfo = pageScript.gameObject.GetComponent<YXPageInfo>();
        float panelTop = panel.transform.localPosition.y;
        float visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight;
        // As in the other lists, the top area is subtracted until the panel scrolls past it, and a
        // leftover over 15 units adds one more row.
        if (panelTop - panelStartY < listTopHeight)
        {
            visibleHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight - listTopHeight + (panelTop - panelStartY);
        }
        int visibleItemCount = (int)visibleHeight / (oneItemHeight + oneItemVDistance);
        if (Mathf.Abs(visibleHeight - visibleItemCount * (oneItemHeight + oneItemVDistance)) > 15)
        {
            visibleItemCount++;
        }
        return visibleItemCount;
    }

    protected override bool PreRefreshCondition(int screenShowStartIndex)
    {
        // Prefetch when fewer than half a page of rows remain past the first visible row.
        return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;
    }

    protected override void InitItemData(GameObject itemFrefab, object data)
    {
        ZhangdanListModel.Zhangdan item = (ZhangdanListModel.Zhangdan)data;
		// time and type are read with .Value, so each row must carry both.
		DateTime time = TimeUtil.GetDateTime(item.time.Value);
		ObletroTool.SetChildLabelText(itemFrefab, "LabelTime", time.ToString("yyyy-MM-dd") + "  " + time.ToString("HH:mm:ss"), true, 14);
        string jiaoyitype = ObletroTool.GetStringJiaoyiType((QianbaoJiaoyiTypeEnum)item.type.Value);
        // Type 3 gets a status suffix for states 0 to 4; a null or other state leaves the type
        // name unchanged.
        if (item.type == 3)
        {
            if (item.state != null)
            {
                if (item.state == 0)
                {
                    jiaoyitype += "(申请中)";
                }
                else if (item.state == 1)
                {
                    jiaoyitype += "(受理中)";
                }
                else if (item.state == 2)
                {
                    jiaoyitype += "(拒绝)";
                }
                else if (item.state == 3)
                {
                    jiaoyitype += "(成功)";
                }
                else if(item.state==4)
                {
                    jiaoyitype += "(失败)";
                }
            }
        }
		ObletroTool.SetChildLabelText(itemFrefab, "LabelJiaoyiType", jiaoyitype, true, 14);

		// Without an order number the label is set to empty.
		if (item.oid != null)
		{
			ObletroTool.SetChildLabelText(itemFrefab, "LabelDingdanbianhao", "订单编号：" + item.oid, true, 14);
		}
		else
		{
			ObletroTool.SetChildLabelText(itemFrefab, "LabelDingdanbianhao", string.Empty, true, 14);
		}
        // Types 4 and 0 show the row title; type 2 on platform "5" shows a fixed recharge name;
        // every other row shows the platform string.
        if (item.type == 4 || item.type == 0)
		{
			ObletroTool.SetChildLabelText(itemFrefab, "LabelName", item.title, false, 15);
		}
        else if (item.type == 2 && item.plat.Equals("5"))
        {
            ObletroTool.SetChildLabelText(itemFrefab, "LabelName", "U付充值", false, 15);
        }
		else
		{
			ObletroTool.SetChildLabelText(itemFrefab, "LabelName", item.plat, false, 15);
		}
		
		// The amount shows op then two decimals: op "+" with 12.5 gives "+12.50".
		UILabel lbljMoney = ObletroTool.SetChildLabelText(itemFrefab, "LabelJingE", item.op + string.Format("{0:F2}", item.amount), false,15);
		if (item.op == "+")
		{
			lbljMoney.color = chongZhiTextColor;
		}
		else
		{
			lbljMoney.color = xiaofeiTextColor;
		}
    }
}
