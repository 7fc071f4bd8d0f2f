/*
 * Drives one entry row. The photo and the works label both open the player detail page, passing
 * the activity and player ids. The vote button posts to activity/vote.do; on success it shows a
 * message and asks the parent VotePage to reload. VoteUIList.InitItemData fills the public fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class VotePageItem : MonoBehaviour {

    [HideInInspector]
    public long? playerId;
    [HideInInspector]
    public long activityId;
    public UITexture Photo;
    public UILabel lab_name;
    public UILabel lab_voteNum;
    public UILabel lab_ranking;
    public GameObject btn_vote;
    public GameObject lab_Opus;
    private BoxCollider bc;

    [HideInInspector]
    public int isVote = 1;

    private VotePage votePage;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(btn_vote).onClick = Btn_voteOnClick;
        UIEventListener.Get(Photo.gameObject).onClick = PhotoOnClick;
        UIEventListener.Get(lab_Opus).onClick = Lab_OpusOnClick;
        // The collider is cached so a click can disable the button at once, which blocks repeat
        // votes while the request is pending.
        bc = btn_vote.GetComponent<BoxCollider>();
        // The parent lookup requires this item to sit under a VotePage in the hierarchy.
        votePage = GetComponentInParent<VotePage>();
	}

    void Lab_OpusOnClick(GameObject go)
    {
        Dictionary<string, object> parame = new Dictionary<string, object>();
        parame.Add("activityId", activityId);
        parame.Add("playerId", playerId);
        PageJump.ToPage("Activity_XuanshouXiangqingPage", parame);
    }

    void PhotoOnClick(GameObject go)
    {
        Dictionary<string, object> parame = new Dictionary<string, object>();
        parame.Add("activityId", activityId);
        parame.Add("playerId", playerId);
        PageJump.ToPage("Activity_XuanshouXiangqingPage", parame);
    }

    void Btn_voteOnClick(GameObject go)
    {
        bc.enabled = false;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("activityId", activityId);
        dic.Add("playerId", playerId);
        Http.Post<ResultModel>("", "activity/vote.do", dic, OnSuccCallback);
    }

    void OnSuccCallback(ResultModel result)
    {
        YXFrame.Instanse().ShowMsgBox("投票成功");
        // The reload rebinds the rows, so this row's vote count and isVote state are replaced with
        // the server's values.
        votePage.HttpPost();
    }


}
