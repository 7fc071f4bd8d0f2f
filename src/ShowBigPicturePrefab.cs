using UnityEngine;

/// <summary>
/// 大图浏览 (prefab "ShowBigPicturePrefab", added over the frame by ObletroTool.ShowBigPicture): shows
/// one picture from the server full screen, with the download progress; a tap closes it.
/// </summary>
public class ShowBigPicturePrefab : MonoBehaviour
{
    public UITexture picture;
    public UILabel processLabel;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = Close;
    }

    /// <summary>
    /// Downloads the picture at the server path (or full URL) into the viewer; a failed download
    /// closes the viewer.
    /// </summary>
    public void SetImgPath(string path)
    {
        StartCoroutine(DownLoadPic.GetImg(path, picture, HideProcess, Close, processLabel));
    }

    void HideProcess()
    {
        if (processLabel != null)
        {
            processLabel.gameObject.SetActive(false);
        }
    }

    void Close()
    {
        Destroy(gameObject);
    }

    void Close(GameObject go)
    {
        Close();
    }
}
