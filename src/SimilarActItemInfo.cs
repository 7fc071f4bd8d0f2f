using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Fills one row of a similar-activities list from a SimilaAct and opens that activity's detail
/// page when the row is tapped.
/// </summary>
public class SimilarActItemInfo : MonoBehaviour
{
    public UITexture Img;
    public UILabel ActName, ActTime, ActState, ActNews, ActVideo;
    private long ActId;

    public void SetItemDate(SimilaAct info)
    {
        // info.id must have a value. Title, time, news count and image are set only when present,
        // so any missing field keeps the prefab's existing text or texture.
        ActId = info.id.Value;

        
        if (info.title != null)
        {
            ActName.text = info.title;
        }

        if(info.startTime != null && info.endTime !=null)
        {
            DateTime startDt= TimeUtil.GetDateTime(info.startTime.Value);
            DateTime endDt = TimeUtil.GetDateTime(info.endTime.Value);
            ActTime.text = startDt.ToString("yyyy.MM.dd") + "～" + endDt.ToString("yyyy.MM.dd");
        }

        ActState.text = info.current;

        if(info.newsCount != null)
        {
            ActNews.text = info.newsCount.ToString();
        }

        if (info.img != null)
        {
            StartCoroutine(DownLoadPic.GetImg(info.img, Img));
        }
    
    }

    /// <summary>
    /// Uses the id stored by SetItemDate, so it must be called after SetItemDate.
    /// </summary>
    void OnClick()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", ActId);
        PageJump.ToPage("ActivityDetail/ActivityDetail2", data);
    }
}
