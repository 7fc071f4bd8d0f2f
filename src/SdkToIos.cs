using UnityEngine;

/// <summary>
/// 与 iOS 原生层的桥 (真机上由 iOS 工程实现). 这里没有 iOS 设备和原生层: 调用只记下参数并写日志.
/// </summary>
public static class SdkToIos
{
    //最近一次打开地图的参数 "lat,lng;myLat,myLng;address"
    public static string lastMapParam;

    //用原生地图显示目的地和自己的位置
    public static void MapInitSDK(string param)
    {
        lastMapParam = param;
        Debug.Log("SdkToIos.MapInitSDK (no iOS native layer): " + param);
    }
}
