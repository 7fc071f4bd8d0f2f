/*
 * Passes a coordinate-and-name string to a platform map call when a button is clicked. SetData
 * must run before ShowMap; otherwise the delayed call does nothing.
 */
using UnityEngine;

//
//地图按钮：
//
//可供页面直接挂载的UnityEngine组件
//只包括这两个功能
//1、点击播放声音
//2、打开地图信息

public class OpenMap : MonoBehaviour
{

    #region 参数
    /// <summary>
    /// 地图的参数:经度/纬度,机构名称
    /// </summary>
    private string openMapParam;

    #endregion

    #region Unity回调函数
    void Start()
    {

    }

    public void SetData(string jwd, string name)
    {
        // Joins the coordinates and name with a comma into one argument.
        openMapParam = jwd + "," + name;
    }

    /// <summary>
    /// 显示地图按钮点击调用函数
    /// </summary>
    public void ShowMap()
    {
        //播放声音
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        // The 0.2-second delay lets the button sound start before the map opens.
        Invoke("MapInvoking", 0.2f);
    }

    void MapInvoking()
    {
        // Does nothing until SetData has run or while no root instance exists.
        if (openMapParam != null && UIRootInit.rootInstance != null)
        {
            UIRootInit.rootInstance.CallAndroidFunction("openMap", openMapParam);
        }
    }
    #endregion
}
