/*
 * Fills one participant row with the name, phase text and photo, and makes the photo open that
 * player's details for the given activity.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticipantUserItemClick : MonoBehaviour
{
    public UILabel UserName;
    public UILabel Detail;
    public UITexture Photo;
    private long actId;
    private ParticUser particUser;

    public void SetData(ParticUser info, long id)
    {
        actId = id;
        particUser = info;
        ObletroTool.SetLabelText(UserName, info.name);
        Detail.text = info.phase;
        // The photo download starts only when an image reference is present.
        if (info.img!=null)
        {
            StartCoroutine(DownLoadPic.GetImg(info.img, this.Photo));
        }
        // Assigning onClick replaces any earlier handler, so a reused row opens the player most
        // recently set.
        UIEventListener.Get(this.Photo.gameObject).onClick = UserFaceClick;
    }

    private void UserFaceClick(GameObject go) 
    {
        Dictionary<string,object> data = new Dictionary<string,object>();
        data.Add("activityId", actId);
        data.Add("playerId", particUser.id);
        PageJump.ToPage("Activity_XuanshouXiangqingPage", data); 
    }
}
