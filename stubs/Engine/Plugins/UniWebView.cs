// Stand-in for the UniWebView 2 plug-in (a native web view over the game): no browser. It keeps what the app
// sets (url, cookies, insets, shown state, spinner) and raises its events when a test calls the stand-in
// methods FinishLoading (OnLoadComplete) and PressBackButton (OnWebViewShouldClose).
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public event LoadCompleteDelegate OnLoadComplete;

	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public bool zoomEnable = true;
	public bool backButtonEnable = true;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	public string currentUrl { get; private set; }

	// ---- state a test can read ----
	public bool isShown;
	public bool isLoading;
	public bool showSpinnerWhenLoading = true;
	public bool spinnerShown;
	public string spinnerLabelText;
	/// <summary>Cookies given with AddCookie, by key.</summary>
	public readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

	public void Load(string url)
	{
		currentUrl = url;
		isLoading = true;
		spinnerShown = showSpinnerWhenLoading;
	}

	public void Show()
	{
		isShown = true;
	}

	public void Hide()
	{
		isShown = false;
	}

	public void Stop()
	{
		isLoading = false;
		spinnerShown = false;
	}

	public void SetShowSpinnerWhenLoading(bool show)
	{
		showSpinnerWhenLoading = show;
	}

	public void SetSpinnerLabelText(string text)
	{
		spinnerLabelText = text;
	}

	public void HideSprinner()
	{
		spinnerShown = false;
	}

	public void AddCookie(string key, string value)
	{
		cookies[key] = value;
	}

	// ---- called by a test ----

	/// <summary>The page finished loading (or failed): raises OnLoadComplete.</summary>
	public void FinishLoading(bool success = true, string errorMessage = null)
	{
		isLoading = false;
		spinnerShown = false;
		if (OnLoadComplete != null)
			OnLoadComplete(this, success, errorMessage);
	}

	/// <summary>The user pressed the phone's back button (no page history): asks OnWebViewShouldClose and hides the view on true.</summary>
	public bool PressBackButton()
	{
		if (!backButtonEnable)
			return false;
		bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
		if (close)
			Hide();
		return close;
	}
}
