/*
 * Collects feedback text, checks its length and looks for sensitive words, then opens the consult
 * page with the text, type 2 and a prompt. A per-frame counter shows how many of the 200
 * characters are left. A clearValue update empties the input and restores the hint label.
 */
using UnityEngine;
using System.Collections.Generic;

public class Feedback : YXPage
{
    public GameObject Value;
    private string content;
    public UILabel labelShowNumber;
    private UIInput input;
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        this.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("意见反馈");
        this.AddTopBarChild("TopBtnBack");
        input = Value.GetComponent<UIInput>();


      
    }
    public void Apply()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        content = input.value;
        content = content.Trim();
        if (content == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("输入的内容不能为空!");
            return;
        }
        // Length is checked after trimming, so leading and trailing spaces don't count toward the
        // 200 limit.
        if (content.Length > 200)
        {
            YXFrame.Instanse().ShowMsgBox("内容超过字数限制!");
            return;
        }
        StartCoroutine(StringRule.CheckRule(content,CheckRuleCallBack));
       
    }
    private void CheckRuleCallBack()
    {
        // StringRule.result is read once the coroutine calls back; true means a sensitive word was
        // found.
        if (StringRule.result == true)
        {
            YXFrame.Instanse().ShowMsgBox("包含敏感词汇!");
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Content", content);
            param.Add("Type", 2);
            param.Add("prompt", "以下是你给星桥的建议信息：");
            PageJump.ToPage("Org/OrgConsult/OrgConsult 2", param, false, true);
        }
    
    }
    void Update()
    {
        // The counter uses the untrimmed length, e.g. 150 characters show 50 left.
        if (input.value.Length <= 200)
        {
            labelShowNumber.text = "还能输入" + (200 - input.value.Length).ToString() + "字";
        }
        else
        {
            labelShowNumber.text = "已超过字数限制";
        }
    }
    public override void UpdateInterface(List<string> list)
    {
        if (list != null)
        {
            if (list.Contains("clearValue"))
            {
                Value.GetComponent<UIInput>().value = null;
                Value.transform.GetChild(0).GetComponent<UILabel>().text = "请在此输入您的宝贵意见哦！";
            }
        }
    }
}
