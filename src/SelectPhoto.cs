/*
 * Shows the photo-source popup. Init should run before the album button is tapped, so that a
 * finished pick has a callback to reach. The native picker replies by calling message on this
 * object. A picked file name is then passed on to the callback.
 */
using UnityEngine;
using System;

/// <summary>
/// 选择图片弹窗 ("SelectPhoto" 预制体, 由 YXFrame.selectPhotoCache 共用): Init 记下选好后的回调和来源
/// ("album" = 相册); 点相册按钮时请原生选图 (openPhoto, 参数为本物体名), 原生以 message(文件名)
/// 回到本物体, 文件名是 persistentDataPath 下的名字; 点遮罩或取消只隐藏弹窗.
/// </summary>
public class SelectPhoto : MonoBehaviour
{
    public GameObject openAlbum;
    public GameObject cancelBtn;
    public UIWidget Mask;

    private Action<string> selectFinish;
    private string source;

    void Start()
    {
        if (openAlbum != null)
            UIEventListener.Get(openAlbum).onClick = OpenAlbum;
        if (cancelBtn != null)
            UIEventListener.Get(cancelBtn).onClick = Close;
        if (Mask != null)
            UIEventListener.Get(Mask.gameObject).onClick = Close;
    }

    public void Init(Action<string> callback, string source)
    {
        selectFinish = callback;
        this.source = source;
    }

    void OpenAlbum(GameObject go)
    {
        Debug.Log("SelectPhoto open " + source);
        // The object's name is the target the native side replies to.
        UIRootInit.rootInstance.CallAndroidFunction("openPhoto", gameObject.name);
    }

    //原生选图完成后的回调
    void message(string fileName)
    {
        // The popup hides on any reply. A null or empty file name skips the callback.
        gameObject.SetActive(false);
        if (selectFinish != null && fileName != null && fileName != string.Empty)
        {
            selectFinish(fileName);
        }
    }

    public void Close(GameObject obj)
    {
        gameObject.SetActive(false);
    }
}
