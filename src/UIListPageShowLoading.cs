/*
 * Keeps the bottom loading item of a list on screen for a while after the last page has loaded, so
 * the "all loaded" or "no more" text does not vanish at once. ShowLoading creates the item under
 * the YXBottombar object the first time, and Update counts the display time down each frame and
 * hides it when that reaches zero. HiddenLoading stops the countdown and hides the item at once.
 */
using UnityEngine;

//Ui页面测底部显示数据正在加载欢迎之后，一般是希望数据加载结束后，显示“加载完毕”此类你哟头信息，但是往往数据加载速度过快介质不断上划页面（屏幕）控制页面上拉，时让菊花一闪而逝，用户体验极差。故取名“UILIST上拉加载控件层滞留控制”


public class UIListPageShowLoading : MonoBehaviour {

    GameObject loadingObj; //菊花loading效果组件，游戏对象
    bool loadingObjShowFinishedState; //是否正在滞留

    float loadingObjShowTime; //滞留计数器
    /// <summary>
    /// Seconds the end-of-list text stays visible; ShowLoading overwrites it with its s argument.
    /// </summary>
    float onceTime = 2; //需要滞留多长时间

    void Update () {
        if (loadingObjShowFinishedState && loadingObj != null)
        {
            loadingObjShowTime -= Time.deltaTime; //倒数计数
            if (loadingObjShowTime <= 0) //控制滞留时间
            {
                loadingObj.SetActive(false); //滞留计数完成后，菊花消失
                loadingObjShowFinishedState = false; //滞留状态消失
            }
        }
    }

    /// <summary>
    /// 显示滞留状态
    /// </summary>
    /// <param name="state">菊花状态</param>
    /// <param name="pos">菊花位置</param>
    /// <param name="s">滞留时间</param>
    public void ShowLoading(LoadingStateEnum state,int pos,int s=2)
    {
        onceTime = s;
        if (state == LoadingStateEnum.LoadAll || state == LoadingStateEnum.HomeLoadingText)
        {//说明已经所有数据下拉完毕了，该显示终底状态了
            // While the end text is already lingering, repeated end states neither change the text
            // nor restart the countdown.
            if (!loadingObjShowFinishedState)
            {
                if (loadingObj == null)
                {//菊花组件不存在时，创建一个菊花组件
                    loadingObj = NGUITools.AddChild(GameObject.Find("YXBottombar"), ResourcesManager.LoadResource<GameObject>("CommonPrefabs/LoadingItems"));
                    // The position is applied only when the item is created; later calls with
                    // another pos do not move it.
                    loadingObj.transform.localPosition = new Vector3(0, pos, 0); //设置菊花位置
                }
                loadingObj.SetActive(true); //显示菊花

                if (state == LoadingStateEnum.LoadAll)
                {//根据上拉终底状态，显示,终底显示完毕自动状态
                    loadingObj.GetComponentInChildren<UILabel>().text = "加载完毕";
                }
                else if (state == LoadingStateEnum.HomeLoadingText)
                {//终底状态情况下，显示终底提示性信息（不用加载完成了）
                    loadingObj.GetComponentInChildren<UILabel>().text = "没有更多了";
                }

                //设置为滞留状态
                loadingObjShowFinishedState = true;
                loadingObjShowTime = onceTime;
            }
        }
        else if (state == LoadingStateEnum.Loading)
        {//显示菊花进度显示 

            if (loadingObj == null)
            {
                loadingObj = NGUITools.AddChild(GameObject.Find("YXBottombar"), ResourcesManager.LoadResource<GameObject>("CommonPrefabs/LoadingItems"));
                loadingObj.transform.localPosition = new Vector3(0, pos, 0);
            }
            loadingObj.SetActive(true);

            //展示菊花加载数据中的状态提示
            loadingObj.GetComponentInChildren<UILabel>().text = "加载中...";

            // Switching back to loading cancels any countdown, so the item stays visible until a
            // new end state or HiddenLoading.
            loadingObjShowFinishedState = false;
        }
    }

    /// <summary>
    /// 擦除菊花
    /// </summary>
    public void HiddenLoading()
    {
        if (loadingObj != null)
        {//清除滞留状态，隐藏菊花UI对象
            loadingObjShowTime = 0f;
            loadingObj.SetActive(false);
            loadingObjShowFinishedState = false;
        }
    }

}
