/*
 * Shows one of the user's own comments as a list row and lets the user delete it. Init must run
 * first: it fills the labels and stars, works out from the ratings whether the comment belongs to
 * the merchant list or the activity list, and wires the click handlers. A delete posts the stored
 * id and, on success, removes this row from the matching list of the owning MyComment page and
 * asks that page to refresh that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyCommentItemClick : MonoBehaviour {
    public UILabel CommentLabel;
    public UITexture HeadPhoto;
    public UILabel Name;
    public UILabel Time;
    public UILabel State;
    public GameObject DeleteBtn;

    public SelectStar environment;
    public SelectStar service;
    public SelectStar quality;
    public SelectStar valueOfMonety;
    private MyComment script;

    private int type;

    private long id;

    /// <summary>
    /// The row must sit two levels below a UIScrollView, because that grandparent is handed to the
    /// label so that dragging on the text still scrolls the list.
    /// </summary>
    public void Init(OrgCommet_my comm, MyComment s) {
        script = s;
        id = comm.id;
        this.CommentLabel.text = comm.content;
        this.CommentLabel.gameObject.GetComponent<UIDragScrollView>().scrollView = this.gameObject.transform.parent.parent.GetComponent<UIScrollView>();
        // All four ratings must be non-zero for a merchant comment; for example 4, 5, 0 and 3
        // gives type 3, and the stars are left unset.
        if (comm.orgEnv != 0 && comm.service != 0 && comm.quality != 0 && comm.cost != 0) {  //商家评论
            environment.SetStarCount(comm.orgEnv);
            service.SetStarCount(comm.service);
            quality.SetStarCount(comm.quality);
            valueOfMonety.SetStarCount(comm.cost);
            type = 0;
        }
        else {   //活动评论
            type = 3;
        }
        this.Time.text = TimeUtil.GetDateTime(comm.ctime).ToString("yyyy-MM-dd");
        if (comm.status == 0) {     //0 正常  1屏蔽
            State.text = "评论成功";
            State.color = new Color32(81, 210, 190, 255);
        }
        else {
            State.text = "审核未通过";
            State.color = new Color32(255, 0, 0, 255);
        }

        Name.text = comm.name;

        // The lambda reads Time.text when the label is clicked, so the detail view shows the date
        // text the label holds at that moment.
        UIEventListener.Get(CommentLabel.gameObject).onClick = delegate(GameObject go) {
            YXFrame.Instanse().ShowCommentDetail(comm.name, Time.text, comm.content);
        };
        UIEventListener.Get(DeleteBtn).onClick = DeleteComment;
    }

    private void DeleteComment(GameObject go) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("cid", id);
        Http.Post<ResultModel>(string.Empty, "comment/delete.do", data, DeleteSuccessCallBack, _FailCallback, _ErrCallback);
    }

    /// <summary>
    /// The stored type picks which of the page's two lists holds this row; the row's index there is
    /// found from its GameObject, and that entry is deleted before the list is refreshed.
    /// </summary>
    private void DeleteSuccessCallBack(ResultModel result) {
        if (type == 0) {
            int index = script.commentUIList_org.GetDataIndexFromGameObject(this.gameObject);
            script.commentUIList_org.DeleteData(index);
            script.ReashCommentList(type);
        }
        else if (type == 3) {
            int index = script.commentUIList_activity.GetDataIndexFromGameObject(this.gameObject);
            script.commentUIList_activity.DeleteData(index);
            script.ReashCommentList(type);
        }
    }
    
    /// <summary>
    /// A null message is ignored, and the box is shown only while the row's GameObject still
    /// exists.
    /// </summary>
    void _FailCallback(string message) {
        if (message != null) {
            Debug.LogWarning(message);
            if (this.gameObject != null) {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }

    void _ErrCallback(string message) {
        if (message != null) {
            Debug.LogWarning(message);
            if (this.gameObject != null) {
                YXFrame.Instanse().ShowMsgBox(message);
            }
        }
    }
}
