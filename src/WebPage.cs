/*
 * Opens a web view page from navigation data: a url with a title loads directly, while an id with
 * a title first fetches the article and loads its path. Goto makes relative paths absolute and
 * places the web view below the status bar and the app's top bar. An optional share button shares
 * the current url, and BeforeClose tears the web view down.
 */
using System.Collections.Generic;
using UnityEngine;

public class WebPage : YXPage
{
    private GameObject topBack;
    private WebPageShareType shareType;
    
	public override void OnOpen(Dictionary<string, object> data = null)
    {
        topBack = AddTopBarChild("TopBtnBack");
        if (data != null)
        {
            // The share flag is unboxed as bool and shareType as int, so callers must pass exactly
            // those types.
            if (data.ContainsKey("shareButton") && (bool)data["shareButton"])
            {
                if (data.ContainsKey("shareType"))
                {
                    shareType = (WebPageShareType)(int)data["shareType"];
                }

                GameObject shareButton = AddTopBarChild("TopShare");
                GameObject icon = shareButton.transform.FindChild("Icon").gameObject;
                // The icon's TopShare component is disabled and its click sent to ClickShareButton
                // instead.
                icon.GetComponent<TopShare>().enabled = false;
                UIEventListener.Get(icon).onClick = ClickShareButton;
            }
            // url takes precedence over id when both are present.
            if (data.ContainsKey("url") && data.ContainsKey("title"))
            {
                AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle((string)data["title"]);
                Goto((string)data["url"]);
            }
            else if (data.ContainsKey("id") && data.ContainsKey("title"))
            {
                AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle((string)data["title"]); 
                Dictionary<string, object> paramsDatas = new Dictionary<string, object>();
                paramsDatas.Add("informationId", data["id"]);
                Http.Post<YixunzixunDetialModel>(string.Empty, "informationImg/getInformation.do", paramsDatas, SuccessCallBack, FailCallback, ErrCallback, false, null, 0.3f, null);
            }
        }
    }

    private void ClickShareButton(GameObject btn)
    {
        WebviewContainer webviewContainer = GetComponent<WebviewContainer>();
        if (webviewContainer == null)
        {
            YXFrame.Instanse().ShowMsgBox("分享失败");
            return;
        }

        UniWebView webview = GetComponent<UniWebView>();
        if (webview == null)
        {
            YXFrame.Instanse().ShowMsgBox("分享失败");
            return;
        }
        Share share = GameObject.Find("Camera").GetComponent<Share>();
        // Only the Friends share type shares; other types do nothing after the checks.
        if (shareType == WebPageShareType.Friends)
        {
            StartCoroutine(share.ShareUrl(webview.currentUrl, "看看咱家孩子这天赋技能～我自己都服了！", "看看咱家孩子这天赋技能～我自己都服了！", false, false, true));
        }
        
    }

    private void SuccessCallBack(YixunzixunDetialModel restlt)
    {
        try
        {
            // Any exception while loading the fetched path is logged, not rethrown.
            Goto(restlt.rows.path);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    private void Goto(string url)
    {
        if (!url.ToLower().Contains("http://") && !url.ToLower().Contains("https://"))
        {
            url = "http://" + Http.Instance().hostAndwp + url;
        }
        Debug.LogError(url);

        YXPageInfo pageInfo = GetComponent<YXPageInfo>();
        if( pageInfo == null )
        {
            return;
        }
        string val = null;
        // No status bar height means no web view is opened; a missing navigation bar height counts
        // as 0.
        UIRootInit.rootInstance.CallAndroidFunction("getStatusBarHeight", string.Empty, out val);
        if( val == null )
        {
            return;
        }
        string val2 = null;
        UIRootInit.rootInstance.CallAndroidFunction("getNavigationBarHeight", string.Empty, out val2);
        if (val2 == null) val2 = "0";
        // The top offset sums both bar heights, for example 24 and 48 give 72, then adds the top
        // bar height scaled by screen width over the standard width.
        int height = int.Parse(val) + int.Parse(val2);
        GetComponent<WebviewContainer>().OpenUrl(url, height + (int)( pageInfo.topbarHeight * (Screen.width / FrameConst.standardWidth ) ), 0, 0, 0);
    }

    public override List<string> BeforeClose()
    {
        P.LogGreen("close webpage.");
        // Stops and hides the web view and destroys its object when the page closes; returns null.
        WebviewContainer webviewContainer = GetComponent<WebviewContainer>();
        if (webviewContainer != null)
        {
            UniWebView uni = webviewContainer.GetComponent<UniWebView>();
            if (uni != null)
            {
                uni.HideSprinner();
                uni.Stop();
                uni.Hide();
                Destroy(uni.gameObject);
            }
        }
        return null;
    }
}
