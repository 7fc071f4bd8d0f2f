/*
 * Fills one comment entry in a scroll list from an OrgCommet: its text, four star ratings, the
 * avatar and a shortened author name. Init must run before any click, because it stores the
 * author's personId and wires both click handlers. Clicking the text opens the full comment.
 * Clicking the avatar opens the author's space page when the user is logged in; otherwise it shows
 * a message and opens the login page 0.2 s later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommentItem : MonoBehaviour
{
    public UILabel CommentLabel;
    public UITexture HeadPhoto;
    public UILabel Name;
    public SelectStar environment;
    public SelectStar service;
    public SelectStar quality;
    public SelectStar valueOfMonety;
    long id;
    public int nameMaxLen = 8;
    public void Init(OrgCommet comm)
    {
        id = comm.personId;
        if (comm.status != null && comm.status==1)
        {
            CommentLabel.text = "审核未通过";
            CommentLabel.color = new Color32(255,0,0,255);
        }
        else
        {
            CommentLabel.text = comm.content;
        }
        // Assumes the item sits two levels below a UIScrollView, so that dragging on the label
        // scrolls the whole list.
        CommentLabel.gameObject.GetComponent<UIDragScrollView>().scrollView = gameObject.transform.parent.parent.GetComponent<UIScrollView>();
        environment.SetStarCount(comm.orgEnv);
        service.SetStarCount(comm.service);
        quality.SetStarCount(comm.quality);
        valueOfMonety.SetStarCount(comm.cost);
        StartCoroutine(DownLoadPic.GetImg(comm.img, HeadPhoto));
        if (comm.name != null && !comm.name.Equals(String.Empty))
        {
            if (comm.name.Length > nameMaxLen)
            {
                // With nameMaxLen 8, a 10-character name keeps its first 6 characters plus three
                // dots, 9 characters in all.
                Name.text = comm.name.Substring(0, nameMaxLen - 2) + "...";
            }
            else
            {
                Name.text = comm.name;
            }
        }
        else
        {
            Name.text = "匿名";
            // Writes the fallback name back into comm, so the detail view opened from the label
            // shows it too.
            comm.name = "匿名";
        }
        UIEventListener.Get(CommentLabel.gameObject).onClick = (x) => {
            YXFrame.Instanse().ShowCommentDetail(comm); 
        };
        UIEventListener.Get(HeadPhoto.gameObject).onClick = JumpToSpace;
    }
   

    void JumpToSpace(GameObject go)
    {
        if (UserAccountInformation.isLogin)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("id",id);

            PageJump.ToPage("Mine/MySpace", data, false);
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("请先登录");
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvoking", 0.2f);
            return;
        }
    }

    void LevelInvoking()
    {
        ObletroTool.ShowLoginpage();
    }
 

   
}
