/*
 * Click handling for a comment row. Tapping the content opens a detail view built from the stored
 * name, time and content. Tapping the photo opens the commenter's space when the user is logged
 * in; otherwise it shows a message and, shortly after, the login page.
 */
using System.Collections.Generic;
using UnityEngine;

public class PinLunLabelContentClick : MonoBehaviour {
    private string name;
    private string time;
    private string content;
    public GameObject Photo;
    public long id;

    // Use this for initialization
    void Start () {
        // Handlers are attached in Start, so Photo must be assigned before the object starts.
        UIEventListener.Get(gameObject).onClick = Click;
        UIEventListener.Get(Photo).onClick = JumpToSpace;
    }

    public void SetTextParam(string name, string time, string content)
    {
        this.name = name;
        this.time = time;
        this.content = content;
    }

    private void Click(GameObject obj)
    {
        // A null name is replaced before display, but a missing time or content cancels the detail
        // view.
        if (name == null) name = "匿名";
        if (time == null || content == null) return;
        YXFrame.Instanse().ShowCommentDetail(name, time, content);
    }
    private void JumpToSpace(GameObject go)
    {
        if (UserAccountInformation.isLogin)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("id", id);
            PageJump.ToPage("Mine/MySpace", dic);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            // The login page opens 0.2 s after the message and the button sound.
            Invoke("LevelInvoking", 0.2f);
            return;
        }
    }
    private void LevelInvoking()
    {
        ObletroTool.ShowLoginpage(null);
    }
}
