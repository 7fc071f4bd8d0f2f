/*
 * A share button that picks one of three share flows from shareType and calls the Share component
 * on the object named "Camera". Default sharing needs actId, URL sharing needs a non-empty url,
 * and picture sharing needs neither. If the Share component is missing, nothing happens.
 */
using UnityEngine;

public enum ShareTypeEnum
{
    Defult = 0, //默认三联式分享
    Url = 1,//普通url分享
    Pic = 2//只有图片的分享
}

/// <summary>
/// 右上方分享按钮脚本
/// </summary>
public class TopShare : MonoBehaviour
{
    public string contentText;
    public long? actId;
    public string title;
    public string url;
    public ShareTypeEnum shareType;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(gameObject).onClick = ToShare;
	}
	
    void ToShare(GameObject go)
    {
        // The Share component is looked up again on every click.
        Share share = GameObject.Find("Camera").GetComponent<Share>();
        switch(shareType)
        {
            case ShareTypeEnum.Defult:
                if (share != null)
                {
                    // Without actId, the default share does nothing.
                    if (actId != null)
                    {
                        if (title != null && title != string.Empty)
                        {
                            share.ActShowShareMenu(url, contentText, actId, title);
                        }
                        else
                        {
                            // A null or empty title is replaced with a fixed default title.
                            share.ActShowShareMenu(url, contentText, actId, "艺讯");
                        }
                    }
                }
                break;
            case ShareTypeEnum.Url:
                if (share != null)
                {
                    if (url != null && url != string.Empty)
                    {
                        // The coroutine runs on this MonoBehaviour, so it stops if this object is
                        // disabled or destroyed.
                        StartCoroutine(share.ShareUrl(url, contentText, title, true, true, true));
                    }
                }
                break;
            case ShareTypeEnum.Pic:
                if (share != null)
                {
                    //图片分享
                    StartCoroutine(share.DoShare(true, contentText, title));
                }
                break;
        }
    }
}
