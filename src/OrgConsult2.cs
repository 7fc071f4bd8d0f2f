/*
 * Preview page that shows a message and submits it on Confirm. The page data's Type picks the
 * request: 1 posts with the organisation id to the organisation feedback endpoint, and 2 shows the
 * prompt and posts to the platform endpoint. Confirm first needs a logged-in user; otherwise it
 * opens the login page after 0.2 s. A successful post swaps the buttons and adds "clearValue" to
 * the list BeforeClose returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrgConsult2 : YXPage
{
    public UILabel Content;
    public UILabel prompt;
    public GameObject Button1;
    public GameObject Button2;
    public Dictionary<string, object> need;
    public Dictionary<string, object> need2;
    public List<string> list;
    private int type;
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        list = new List<string>();
        // Type and Content must be present in data; Type 1 also needs organization_id and Type 2
        // needs prompt. Other types show the text, but Confirm sends nothing.
        type = (int)data["Type"];
        switch (type)
        {
            case 1:
                need = new Dictionary<string, object>();
                need.Add("organizationId", data["organization_id"]);
                break;
            case 2:
                prompt.text = data["prompt"].ToString();
                need2 = new Dictionary<string, object>();
                break;
            default:
                break;
        }
        Content.text = data["Content"].ToString();
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("信息预览");
    }


    public void Confirm()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);

        if (UserAccountInformation.isLogin == false)
        {
            YXFrame.Instanse().ShowMsgBox("请先登录！");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            // Called by name after the message appears, so renaming LevelInvoking breaks it
            // silently.
            Invoke("LevelInvoking", 0.2f);
            return;
        }
        
        switch (type)
        {
            case 1:
                // Success swaps in Button2 to block repeats; a second Confirm after a failed post sends again.
                need["Content"] = Content.text;
                Http.Post<Conust_1HttpGetModel>(string.Empty, "feedbackOrg/feedbackOrgAdd.do", need, CH1SuccedCallBack, FailCallback, ErrCallback);
                break;
            case 2:
                need2["Content"] = Content.text;
                Http.Post<Conust_2HttpGetModel>(string.Empty, "feedbackPlatform/feedbackPlatfromAdd.do", need2, CH2SuccedCallBack, FailCallback, ErrCallback);
                break;
            default:
                break;
        }



    }

	void LevelInvoking()
	{
		ObletroTool.ShowLoginpage(null);
	}


    public void CH1SuccedCallBack(Conust_1HttpGetModel result)
    {
        // Tells the previous page to clear its input when this page closes.
        list.Add("clearValue");
        Button2.SetActive(true);
        Button1.SetActive(false);
        YXFrame.Instanse().ShowMsgBox("提交成功");
    }
    public void CH2SuccedCallBack(Conust_2HttpGetModel result)
    {
        list.Add("clearValue");
        Button2.SetActive(true);
        Button1.SetActive(false);
        YXFrame.Instanse().ShowMsgBox("提交成功");
    }
    public void Cancle()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        YXFrame.Instanse().Back();
    }
    public void Confirmed()
    {
        // Only shows the no-repeat message and sends nothing.
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        YXFrame.Instanse().ShowMsgBox("不可重复提交");
    }

    public override List<string> BeforeClose()
    {
        if (list != null)
        {
        return list;
        }

        return null;
    }
}
