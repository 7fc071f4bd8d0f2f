/*
 * Fills a comment detail dialog and places the name label above and the time label below the
 * comment body, based on the body's height. One overload takes an OrgCommet and formats its
 * commentTime through TimeUtil; the other takes ready strings.
 */
using UnityEngine;
using System;


public class TipDialogForComment : MonoBehaviour 
{
   
    public UILabel Name;
    public UILabel Time;
    public UILabel CommentDetail;
    private OrgCommet data;

    public void ShowCommentDetail(OrgCommet comm)
    {
        data = comm;
        CommentDetail.text = comm.content;
        Name.text = comm.name + ":";
        // Positions are worked out from CommentDetail's y and height. With the body at y 0 and 200
        // high, the name goes to (-300, 200) and the time to (300, -200).
        Name.transform.localPosition = new Vector3(-300, CommentDetail.gameObject.transform.localPosition.y + CommentDetail.height/2+100,0);
        Time.text = TimeUtil.GetDateTime(comm.commentTime).ToString("yyyy-MM-dd HH:mm:ss");
        Time.transform.localPosition = new Vector3(300, CommentDetail.gameObject.transform.localPosition.y - CommentDetail.height/2 - 100, 0);
    }

    public void ShowCommentDetail(string name,string time,string content)
    {
        CommentDetail.text = content;
        // An empty name or time clears that label and leaves its position unchanged. This overload
        // also raises the name by half the label's own height.
        if (!name.Equals(string.Empty))
        {
            Name.text = name;
            Name.transform.localPosition = new Vector3(-300, CommentDetail.gameObject.transform.localPosition.y + CommentDetail.height / 2 + 100 + Name.height/2, 0);
        }
        else
        {
            Name.text = string.Empty;
        }
        if (!time.Equals(string.Empty))
        {
            Time.text = time;
            Time.transform.localPosition = new Vector3(300, CommentDetail.gameObject.transform.localPosition.y - CommentDetail.height / 2 - 100, 0);
        }
        else
        {
            Time.text = string.Empty;
        }

    }

    public void HideDialog()
    {
        this.gameObject.SetActive(false);
    }

}
