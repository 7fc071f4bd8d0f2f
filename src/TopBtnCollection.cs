/*
 * Favourite button. GetCollectionState stores the relation id and type and, 0.2 s later, queries
 * collects/collects.do; a hit sets isCollected and the sprite and keeps the record for deletion.
 * Each click disables the BoxCollider and posts add or delete. Delete success, failure and error
 * re-enable it; after an add it is re-enabled only when the follow-up query finds the record. The
 * state from the first query is kept as a baseline, so CollectStatedChanged can report whether the
 * user changed it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TopBtnCollection : MonoBehaviour
{
    private Collect _collect;//收藏的实体
    private bool firstGetState = true;
    private bool isCollected = false;//是否被收藏
    private long _relationId;
    private int _type;

    private bool startCollectState = false; //页面初始化状态防止切换显示按钮的时候发送请求导致的ai不兼容
    private YXPageRoot pageRoot;

    // Use this for initialization
    void Start()
    {
        firstGetState = true;
        pageRoot = this.GetComponentInParent<YXPageRoot>();
    }

    /// <summary>
    /// The collider is disabled before the request so repeat clicks are ignored until a callback
    /// turns it back on.
    /// </summary>
    void OnClick()
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        this.GetComponent<BoxCollider>().enabled = false;
        if (isCollected)
        {
            CollectDel();
        }
        else
        {
            CollectAdd();
        }
    }
    void ShowCollectState()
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

    public void GetCollectionState(long relationId, int type)
    {
        _relationId = relationId;
        _type = type;
        Invoke("DoRequestCollect", 0.2f);
    }

    private void DoRequestCollect()
    {
        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        dic["personId"] = UserAccountInformation.id;
        dic["relationId"] = _relationId;
        dic["type"] = _type;
        Http.Post<CollectHttpGetModel>(string.Empty, "collects/collects.do", dic, CollectsSuccCallback, FailCallback, ErrCallback, false);
    }

    private void CollectsSuccCallback(CollectHttpGetModel result)
    {
        // An empty result changes neither isCollected, the sprite nor the collider.
        if (result.rows != null && result.rows.Count > 0)
        {
            _collect = result.rows[0];
            isCollected = true;
            ShowCollectState();
            this.GetComponent<BoxCollider>().enabled = true;
        }
        // Only the first response sets the baseline; later queries, such as the one after an add,
        // leave it alone.
        if (firstGetState)
        {
            firstGetState = false;
            startCollectState = isCollected;
        }
    }
    /// <summary>
    /// 收藏
    /// </summary>
    public void CollectAdd()
    {
        Debug.Log(_relationId);
        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        dic["personId"] = UserAccountInformation.id;
        dic["relationId"] = _relationId;
        dic["type"] = _type;
        Http.Post<CollectHttpGetModel>(string.Empty, "collects/collectsadd.do", dic, CollectsAddSuccCallback,
            FailCallback, ErrCallback, false);
    }

    void CollectsAddSuccCallback(CollectHttpGetModel obj)
    {
        // The collider, disabled in OnClick, stays so until the query below returns the new collect
        // record, whose id CollectDel needs.
        GetCollectionState(_relationId, _type);
        isCollected = true;
        ShowCollectState();
        YXFrame.Instanse().ShowMsgBox("收藏成功");
    }

    public void CollectDel()
    {
        Debug.Log(_collect.id);
        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        // Deletion is by the record id from the last successful query, not by relation id.
        dic["ids"] = _collect.id;
        Http.Post<CollectHttpGetModel>(string.Empty, "collects/collectsdelete.do", dic, CollectsDelSuccCallback,
            FailCallback, ErrCallback, false);
    }


    private void CollectsDelSuccCallback(CollectHttpGetModel obj)
    {
        isCollected = false;
        this.GetComponent<BoxCollider>().enabled = true;
        ShowCollectState();
        YXFrame.Instanse().ShowMsgBox("取消收藏");
    }

    /// <summary>
    /// Both failure paths re-enable the button but leave isCollected and the sprite as they were.
    /// </summary>
    protected void ErrCallback(string message)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        if (message != null)
        {
            Debug.LogWarning(message);
        }
        else
        {
            Debug.LogError("message is null");
        }
    }

    protected void FailCallback(string message)
    {
        this.GetComponent<BoxCollider>().enabled = true;
        Debug.LogWarning(message);
    }

    public bool CollectStatedChanged()
    {
        // True when the current state differs from the baseline. Example: starting uncollected,
        // adding then deleting returns false.
        return !(startCollectState == isCollected);
    }
}
