/*
 * Bottom input bar for the comment page. On send it checks the target page, the login and empty
 * input, then runs the text through StringRule's sensitive-word check. Accepted text is handed to
 * the Activity_Pinlun page set by SetTargetPage, and the box is cleared. SetState switches between
 * the working send button and the blue one, with the input disabled.
 */
using UnityEngine;

public class BottomSendMessageCtrl : MonoBehaviour
{
    /// <summary>
    /// 发送按钮
    /// </summary>
    public GameObject sendButton;
    public GameObject sendButtonBlue;
    /// <summary>
    /// 输入框
    /// </summary>
    public UIInput inputLabel;


    Activity_Pinlun targePage;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(sendButton).onClick = Send;

        inputLabel.defaultText = "请输入评论信息";
    }


    void Send(GameObject obj)
    {
        if (targePage == null)
        {
            return;
        }
        if (!UserAccountInformation.isLogin)
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }
        if (inputLabel.value == string.Empty)
        {
            YXFrame.Instanse().ShowMsgBox("评论信息为空");
            return;
        }
        StartCoroutine(StringRule.CheckRule(inputLabel.value, CheckRuleCallBack));

    }

    void LevelInvoking()
    {
        ObletroTool.ShowLoginpage(null);
    }

    void CheckRuleCallBack()
    {
        // The coroutine's outcome is read from the static StringRule.result; true blocks the send.
        if (StringRule.result == true)
        {
            YXFrame.Instanse().ShowMsgBox("包含敏感词汇!");
        }
        else
        {
            // The text is checked again because it can change while the coroutine runs.
            if (StrUtils.StrIsNullOrEmpty(inputLabel.value))
            {
                YXFrame.Instanse().ShowMsgBox("评论信息为空");
                return;
            }
            targePage.SendPinLun(inputLabel.value);
            inputLabel.value = string.Empty;
        }
    }
    /// <summary>
    /// 设置目标评论活动页面
    /// </summary>
    /// <param name="page"></param>
    public void SetTargetPage(Activity_Pinlun page)
    {
        targePage = page;
    }

    public void SetState(int state)
    {
        // State 0 enables the input and the normal send button. Any other state disables the input
        // and shows sendButtonBlue instead, which gets no click handler in this class.
        inputLabel.GetComponent<BoxCollider>().enabled = state == 0 ? true : false;
        sendButton.SetActive(state == 0 ? true : false);
        sendButtonBlue.SetActive(state == 0 ? false : true);
        if (state==1&& UserAccountInformation.isLogin)
        {
            inputLabel.defaultText = "您已评论";
        }
    }
}
