using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动收藏按钮 (child 0 of the "CollectionTopBar" top bar). The detail page shows the activity's
/// collect state; a tap adds or deletes the collect through collects/*.do, and
/// CollectStatedChanged tells the page whether the user changed it here.
/// </summary>
public class CollectionTopBar : MonoBehaviour
{
    /// <summary>
    /// 收藏类型: 活动 (TopBtnCollection uses 0 机构, 3 体验课, 4 机构课程).
    /// </summary>
    private const int collectType = 1;

    private long actId;
    private bool isCollected = false;
    private bool startCollectState = false;
    private bool firstShow = true;

    public void ShowCollectState(long actId, bool collected)
    {
        this.actId = actId;
        isCollected = collected;
        // The state first shown is the one the page started with.
        if (firstShow)
        {
            firstShow = false;
            startCollectState = collected;
        }
        ShowState();
    }

    private void ShowState()
    {
        if (isCollected)
        {
            this.gameObject.GetComponent<UISprite>().spriteName = "图标-试听-收藏";
        }
        else
        {
            this.gameObject.GetComponent<UISprite>().spriteName = "图标-试听-未收藏";
        }
    }

    void OnClick()
    {
        if (firstShow)
        {
            return;
        }
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // Disabled until the reply, so a second tap cannot send a second request.
        this.GetComponent<BoxCollider>().enabled = false;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["personId"] = UserAccountInformation.id;
        dic["relationId"] = actId;
        dic["type"] = collectType;
        if (isCollected)
        {
            // Deleting needs the id of the collect record, so it is looked up first.
            Http.Post<CollectHttpGetModel>(string.Empty, "collects/collects.do", dic, CollectsSuccCallback, FailCallback, ErrCallback, false);
        }
        else
        {
            Http.Post<CollectHttpGetModel>(string.Empty, "collects/collectsadd.do", dic, CollectsAddSuccCallback, FailCallback, ErrCallback, false);
        }
    }

    private void CollectsSuccCallback(CollectHttpGetModel result)
    {
        if (result.rows == null || result.rows.Count == 0)
        {
            // Nothing stored: the activity is not collected.
            CollectsDelSuccCallback(result);
            return;
        }
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["ids"] = result.rows[0].id;
        Http.Post<CollectHttpGetModel>(string.Empty, "collects/collectsdelete.do", dic, CollectsDelSuccCallback, FailCallback, ErrCallback, false);
    }

    private void CollectsAddSuccCallback(CollectHttpGetModel result)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        isCollected = true;
        ShowState();
        YXFrame.Instanse().ShowMsgBox("收藏成功");
    }

    private void CollectsDelSuccCallback(CollectHttpGetModel result)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        isCollected = false;
        ShowState();
        YXFrame.Instanse().ShowMsgBox("取消收藏");
    }

    private void FailCallback(string message)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        Debug.LogWarning(message);
    }

    private void ErrCallback(string message)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        Debug.LogWarning(message);
    }

    public bool CollectStatedChanged()
    {
        return startCollectState != isCollected;
    }
}
