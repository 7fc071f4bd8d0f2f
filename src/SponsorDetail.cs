/*
 * A page showing the sponsor of one activity. PreOpen reads actId, adds the back button and title,
 * and schedules DoHttpPost. DoHttpPost sends two independent requests. The first reply fills the
 * address, phone, introduction and title. The second reply lays out a list of similar activities
 * under one background. Tapping the phone row starts a call through the Android bridge, or asks
 * the user to log in.
 */
using UnityEngine;
using System.Collections.Generic;

public class SponsorDetail : YXPage
{
    public UILabel address;
    public UILabel tel;
    public UILabel sponsorIntro;
    public GameObject actItemPrefab;
    public UISprite itemBg;
    private string telNum;
    private string openMapParam;
    private long actId;
    private TopTitle topTitle;

    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        // The indexer throws if the "actId" key is missing. This check covers only a null value,
        // which leaves actId at 0.
        if (data["actId"] != null)
        {
            actId = (long)data["actId"];
        }
        AddTopBarChild("TopBtnBack");
        topTitle = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
        // Called by string name after 0.2 s.
        Invoke("DoHttpPost", 0.2f);
        return base.PreOpen(data);
    }
    void DoHttpPost()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("actId", actId);
        // Both posts use the same actId, and nothing fixes which reply arrives first.
        Http.Post<SponsorDetailModel>(string.Empty, "activity/act.do", dic, SponsorDtlSucessCallBack, FailCallback, ErrCallback,false);
        Http.Post<SimilaActrivityModel>(string.Empty, "activity/act/listAct.do", dic, SimilaActSucessCallBack, FailCallback, ErrCallback,false);
    }

    //页面详情结果
    #region
    void SponsorDtlSucessCallBack(SponsorDetailModel result)//舞台活动详情回调
    {
        if (result.addr != null)
        {
            address.text = result.addr;
        }
        if (result.contact != null)
        {
            tel.text =result.contact ;
            telNum = result.contact;
        }
        // The handler is attached even without a contact. TelClick then shows a "no number"
        // message.
        UIEventListener.Get(tel.transform.parent.gameObject).onClick = TelClick;
        if (result.brief != null)
        {
            sponsorIntro.text = result.brief;
        }
        if (result.name != null)
        {
            topTitle.SetTitle(result.name);
        }
    }
    #endregion

    void SimilaActSucessCallBack(SimilaActrivityModel result)//相似活动列表回调
    {
        if (result.rows != null && result.rows.Count != 0)
        {
            actItemPrefab.SetActive(true);
            GameObject go;
            for (int i = 0; i < result.rows.Count; i++)
            {
                // The first row reuses the template itself. Each later row is a clone in the same
                // parent placed 228 units lower, so row 2 sits at y = -456.
                if (i == 0)
                {
                    go = actItemPrefab;
                }
                else
                {
                    go = NGUITools.AddChild(actItemPrefab.transform.parent.gameObject, actItemPrefab);

                    Vector3 vector1 = go.transform.localPosition;
                    vector1.y = -228 * i;
                    go.transform.localPosition = vector1;
                }

                go.GetComponent<SimilarActItemInfo>().SetItemDate(result.rows[i]);


                if (i == result.rows.Count - 1)
                {
                    // The last row becomes the background's bottom anchor. The off-on toggle
                    // re-runs the widget's enable step after the anchor changes.
                    itemBg.bottomAnchor.target = go.transform;
                    itemBg.bottomAnchor.Set(0, 0);
                    itemBg.enabled = false;
                    itemBg.enabled = true;
                }

            }
        }
    }

    void ShowMap(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Invoke("MapInvoking", 0.2f);
    }
    /// <summary>
    /// Opens the map only when openMapParam is set and the UI root instance exists.
    /// </summary>
    void MapInvoking()
    {
        if (openMapParam != null && UIRootInit.rootInstance != null)
        {
            UIRootInit.rootInstance.CallAndroidFunction("openMap", openMapParam);
        }
    }
    void TelClick(GameObject go)
    {
        if (UserAccountInformation.isLogin)
        {
            // A null or empty number shows a message instead of dialing.
            if (telNum != null && telNum != string.Empty)
            {
                UIRootInit.rootInstance.CallAndroidFunction("Phone", telNum);
            }
            else
            {
                YXFrame.Instanse().ShowMsgBox("暂无联系电话");
            }
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            ObletroTool.ShowLoginpage();
        }
    }
}
