/*
 * Shows web pages in a UniWebView on this object. OpenUrl reuses or adds the view, passes the Http
 * session as a cookie, disables zoom, sets spinner, insets and back button, registers
 * CloseWebview, then loads and shows. When the closing view is this one, CloseWebview stops and
 * hides it, unhooks handlers, destroys the component, and navigates back in YXFrame shortly after.
 */
using UnityEngine;

public class WebviewContainer : MonoBehaviour {

	UniWebView webViewScript;
	string url;

	void Start () {
	}

	public void GoBack()
	{
	}

	void ReceiveMessage(UniWebView webView, UniWebViewMessage message)
	{
		if (string.Equals(message.path, "backToUnity"))
		{
			GoBack();
		}

	}

	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			webView.Show ();
		}
	}
	//加载页面返回上一个页面
	void PageToUnity()
	{
		YXFrame.Instanse ().Back ();
	}

	/// <summary>
	/// Answers OnWebViewShouldClose: true only for the view this object opened, other views are
	/// left alone.
	/// </summary>
	bool CloseWebview(UniWebView webView) {
		if (webView == webViewScript) {
			webView.Stop ();
			webView.Hide ();
			webViewScript.OnLoadComplete -= OnLoadComplete;
			webViewScript.OnWebViewShouldClose -= CloseWebview;
			Destroy(webViewScript);
			webViewScript = null;
			// The short delay runs YXFrame's Back after this handler has returned.
			Invoke("PageToUnity",0.01f);
			return true;
		}
		return false;
	}

	public void OpenUrl(string url,int top =0 ,int left = 0,int bottom =0, int right = 0)
	{
		webViewScript = gameObject.GetComponent<UniWebView>();
		if(webViewScript==null){
			webViewScript = gameObject.AddComponent<UniWebView>();
		}
		if (Http.Instance ().session != null) {
			webViewScript.AddCookie ("Cookie", Http.Instance ().session);
		}
		//禁止缩放
		webViewScript.zoomEnable = false;
		webViewScript.SetShowSpinnerWhenLoading (true);
		webViewScript.SetSpinnerLabelText ("加载中");
	
		webViewScript.insets = new UniWebViewEdgeInsets(top, left, bottom, right );
		webViewScript.backButtonEnable = true;
		webViewScript.OnWebViewShouldClose += CloseWebview;
		webViewScript.Load (url);
		webViewScript.Show ();

	}
}
