/*
 * Configures the ShareSDK platforms at start, then takes screenshots, optionally with a fading QR
 * overlay, uploads them to the app server and opens the ShareSDK share menu with text, link and
 * image. Each share coroutine that needs an image runs UploadScreenshot, which runs Screenshot.
 * These share the fields fileName, _ScreenShot and upLoadPicUrl, which the caller reads once the
 * upload coroutine has finished. Share results arrive at one of three handlers, and the activity
 * handler reports to the server using id. The login half fetches WeChat or QQ user info, maps it
 * into thirdPlatformLoginInfoParam and posts it with the stored callback; ExitLogin cancels that
 * platform's authorization.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using cn.sharesdk.unity3d;
using System;
using System.Collections.Generic;


public class Share : MonoBehaviour {
	/// <summary>
	/// Full-screen texture from the latest Screenshot run; UploadScreenshot encodes it and then
	/// destroys it, so it is invalid until the next capture.
	/// </summary>
	Texture2D _ScreenShot;
	Texture2D _ScreenShotWithOutER;
	/// <summary>
	/// PNG path written by Screenshot and used as the share "image"; it keeps the old value when no
	/// new capture is taken.
	/// </summary>
	private string fileName;
	/// <summary>
	/// Set only when an upload replies with result 1; DoShare and DoQuXueShare reset it to null
	/// after showing the menu.
	/// </summary>
	private string upLoadPicUrl = null;
	private string path =null;
	//如果在分享活动时要告诉接口 分享成功 不为空
	private long? id;

	/// <summary>
	/// Alpha tween on the QR object: played forward to fade it in before capture and reversed to
	/// hide it afterwards.
	/// </summary>
	TweenAlpha ta;
    
    /// <summary>
    /// Stored by the WeChat/QQ login methods and passed to the sso request; if it is null when user
    /// info arrives, no request is sent.
    /// </summary>
    private Http.HttpRequestSuccCallback<PersionAccountHttpPostModel> loginSuccCallback;
    /// <summary>
    /// Platform of the last successful user-info fetch, which ExitLogin deauthorizes; failure,
    /// cancel and server error reset it to null.
    /// </summary>
    private PlatformType? loginPlatForm = null;

    /// <summary>
    /// Static, so the last login parameters stay readable from other code after the request is
    /// posted.
    /// </summary>
    public static Dictionary<string,object> thirdPlatformLoginInfoParam;
	private bool QuXueShare = false;
	void Start(){
		ta = YXFrame.Instanse().erWeima.GetComponent<TweenAlpha>();
		path = Application.persistentDataPath + "/Share/";
		// Names the scene object that ShareSDK sends its results to, so this component must sit on
		// an object with that name.
		ShareSDK.setCallbackObjectName("Camera");
		ShareSDK.open("YOUR_SHARESDK_APP_KEY");
		Hashtable qqConf = new Hashtable();
		qqConf.Add("app_id","YOUR_QQ_APP_ID");
		qqConf.Add("app_key","YOUR_QQ_APP_KEY");
		ShareSDK.setPlatformConfig(PlatformType.QZone, qqConf);


		Hashtable weixinConf = new Hashtable();
		weixinConf.Add("app_id", "YOUR_WECHAT_APP_ID");
		weixinConf.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
		ShareSDK.setPlatformConfig(PlatformType.WeChat, weixinConf);
		
		// Moments reuses the WeChat app id and secret table.
		ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, weixinConf);


		Hashtable weiboConf = new Hashtable();
		weiboConf.Add("app_id", "YOUR_QQ_APP_ID");
		weiboConf.Add("app_key", "YOUR_QQ_APP_KEY");
		ShareSDK.setPlatformConfig(PlatformType.QQ, weiboConf);
		
		// Resource "3" is written to disk only once, so that ShareUrl can attach it by file path
		// when no screenshot is taken.
		string imagePath = Application.persistentDataPath + "/3.png";
		if(!File.Exists(imagePath)){
			Texture2D tex = Resources.Load("3") as Texture2D;
			File.WriteAllBytes(imagePath,tex.EncodeToPNG());
		}
	}

	IEnumerator ReadTexture(Texture2D t,Rect rect)
	{
		t.ReadPixels(rect, 0, 0);
		yield return true;
	}


	/// <summary>
	/// The message box is hidden first so it does not appear in the capture.
	/// </summary>
	IEnumerator Screenshot(){
		YXFrame.Instanse ().HideMsgBox ();
		if (!Directory.Exists (path)) {
			Directory.CreateDirectory (path);
		}
		// Millisecond runs from 0 to 999, so file names repeat and an older file with the same
		// name is overwritten.
		fileName = path + "/selbevex"+DateTime.Now.Millisecond+".png";
		// We should only read the screen pixels after the rendering is complete
		yield return new WaitForEndOfFrame();
		Rect rect=new Rect(0,0,720,1280);

		

		//绘制并获取屏幕截图
		int width = Screen.width;
		int height = Screen.height;
		Texture2D screenShot =new Texture2D(width,height,UnityEngine.TextureFormat.RGB24,false);

		// Reads the whole screen at its current size into an RGB24 texture; this only works after
		// the WaitForEndOfFrame above.
		screenShot.ReadPixels(new Rect(0,0,width,height), 0, 0); 

		_ScreenShot = screenShot;

		screenShot.Apply();

	



		//将图片保存至一个指定路径
		byte[] bytes = screenShot.EncodeToPNG();
		System.IO.File.WriteAllBytes(fileName, bytes);

		// The QR is already in the saved image, so after capture it is faded out and deactivated
		// when the tween ends.
		if(YXFrame.Instanse().erWeima.activeInHierarchy){
			EventDelegate.Set(ta.onFinished,()=>{
				YXFrame.Instanse().erWeima.SetActive(false);
			});
			ta.PlayReverse();
		}

		// Callers read the _ScreenShot field rather than this yielded value.
		yield return _ScreenShot;
	}

	/// <summary>
	/// id is stored here, but only ActShareResultHandler reads it, so it stays set until an
	/// activity share succeeds.
	/// </summary>
	public void ShowShareMenu(string url,string contentText,long? actId,string title = "乐途"){
		id = actId;
		StartCoroutine (ShareUrl (url, contentText, title));
	}
	public void ActShowShareMenu(string url,string contentText,long? actId,string title = "乐途"){
		id = actId;
		StartCoroutine (ActShareUrl(url, contentText,title));
	}
	
	/// <summary>
	/// The shared link is the URL of the uploaded screenshot, so a failed upload gives a null url.
	/// </summary>
	public IEnumerator DoShare(bool WithQR,string contentText,string title){
		YXFrame.Instanse ().HideMsgBox ();
		yield return StartCoroutine (UploadScreenshot (WithQR));
		Hashtable content = new Hashtable();
		content["content"] = contentText;
		content["title"] = title;
		content["url"] = upLoadPicUrl;
		content["type"] = Convert.ToString((int)ContentType.News);
		content ["image"] = fileName; 
		ShareResultEvent evt = new ShareResultEvent(ShareResultHandler);
		
		ShareSDK.showShareMenu(null, content, 100, 100, MenuArrowDirection.Up, evt);
		// Reset so the next share cannot reuse an old uploaded picture URL.
		upLoadPicUrl = null;
	}

	public void QuXueShowShareMenu(){
		StartCoroutine (DoQuXueShare ());


	}

	/// <summary>
	/// Always captures with the QR and shares as a Webpage; on success, its handler uploads a
	/// second capture without the QR.
	/// </summary>
	IEnumerator DoQuXueShare(){
		YXFrame.Instanse ().HideMsgBox ();
		QuXueShare = true;
		yield return StartCoroutine (UploadScreenshot (true));
		Hashtable content = new Hashtable();
		content["content"] = "乐途趣学";
		content["title"] = "居然还可以带孩子这么玩";
		content["description"] = "快来加入吧~";
		content["url"] = upLoadPicUrl;
		content["type"] = Convert.ToString((int)ContentType.Webpage);
		content ["image"] = fileName; 
		ShareResultEvent evt = new ShareResultEvent(QuXueShareResultHandler);
		
		ShareSDK.showShareMenu(null, content, 100, 100, MenuArrowDirection.Up, evt);
		yield return null;
		upLoadPicUrl = null;
	}
	//活动特供url
	public IEnumerator ActShareUrl(string url,string contentText,string title = "",bool WithQR = true,bool neededImage = true){
		// Same as ShareUrl except that results go to ActShareResultHandler, which reports the
		// activity, and there is no fallback image.
		YXFrame.Instanse ().HideMsgBox ();
		if (neededImage) {
			yield return StartCoroutine(UploadScreenshot (WithQR));
		}
		Hashtable content = new Hashtable();
		content["content"] = contentText;
		// An empty title gives a default title plus a description; any other title is used as
		// given, with no description.
		if(title == string.Empty){
			content["title"] = "居然还可以带孩子这么玩......";
			content["description"] = "快来加入吧~";
		}else{
			content["title"] = title;
		}
		content["type"] = Convert.ToString((int)ContentType.News);

		content["url"] = url;
		if (neededImage) {
			content ["image"] = fileName; 
		}  
		
		Debug.LogError("title :" + title +"    url :" + url);
		ShareResultEvent evt = new ShareResultEvent(ActShareResultHandler);
		
		ShareSDK.showShareMenu(null, content, 100, 100, MenuArrowDirection.Up, evt);
	}
	
	public IEnumerator ShareUrl(string url,string contentText,string title = "",bool WithQR = true,bool neededImage = true,bool cepin = true){
		YXFrame.Instanse ().HideMsgBox ();
		if (neededImage) {
			yield return StartCoroutine(UploadScreenshot (WithQR));
		}
		Hashtable content = new Hashtable();
		content["content"] = contentText;
		if(title == string.Empty){
			content["title"] = "居然还可以带孩子这么玩......";
			content["description"] = "快来加入吧~";
		}else{
			content["title"] = title;
		}
		
		content["type"] = Convert.ToString((int)ContentType.News);
		
		content["url"] = url;
		if (neededImage) {
			content ["image"] = fileName; 
		} else {
			string imagePath = Application.persistentDataPath + "/3.png";
			if(File.Exists(imagePath) && cepin){
				content["image"] = imagePath;
			}
		}
		
		Debug.LogError("title :" + title +"    url :" + url);
		ShareResultEvent evt = new ShareResultEvent(ShareResultHandler);
		
		ShareSDK.showShareMenu(null, content, 100, 100, MenuArrowDirection.Up, evt);
	}



	//分享时切换二维码设施
	IEnumerator UploadScreenshot(bool WithQR = false){
		YXFrame.Instanse ().HideMsgBox ();
		// Without the QR, capture is taken at once; with it, the QR is activated, faded in, and
		// capture waits 0.8 s for the tween.
		if (!WithQR) {
			YXFrame.Instanse().erWeima.SetActive(false);
			yield return StartCoroutine(Screenshot());
		}else{
			YXFrame.Instanse ().erWeima.SetActive (true);
			// Set replaces any handler left by Screenshot's fade-out, so an earlier deactivate
			// callback cannot hide the QR that is being faded in.
			EventDelegate.Set(ta.onFinished,()=>{
			});
			ta.PlayForward();
			yield return new WaitForSeconds(0.8f);
			yield return StartCoroutine(Screenshot());
		}

		



		// Destroying the texture right after encoding means nothing may read _ScreenShot again
		// until Screenshot runs.
		var imageData = _ScreenShot.EncodeToJPG();
		Destroy(_ScreenShot);
		
		WWWForm form = new WWWForm();
		form.headers.Add("Cookie", Http.Instance().session);
		form.AddBinaryData("file", imageData, "screenShot.jpg", "image/png");
		var url = "";
		// The endpoint depends on whether the QR is included: saveShaPho.do without it, ShTemp.do
		// with it.
		if (!WithQR) {
			url =  "https://"+Http.Instance().host + "/saveShaPho.do";
		} else {
			url = "https://"+Http.Instance().host + "/ShTemp.do";
		}
		YXFrame.Instanse().ShowLoading("正在处理",null);
		
		var postwww = new HTTP.Request("post", url, form);
		postwww.AddHeader("Cookie", Http.Instance().session);
		Debug.LogError(url);
		postwww.Send();
		// timeOut starts null and nothing here sets it, so the loop just polls once per frame
		// until the request is done.
		float? timeOut = null;
		while(!postwww.isDone){
			if(timeOut != null){
				timeOut -= Time.deltaTime;
				if(timeOut != null && timeOut <= 0){
					YXFrame.Instanse().StopAllCoroutines();
					postwww.Send();
				}
			}
			yield return null;
		}
		// The URL is set only for HTTP 200 with result 1, as DownLoadPic.path plus ImgUrl;
		// otherwise upLoadPicUrl keeps its earlier value.
		if(postwww.response != null && postwww.response.status == 200) {
			Debug.LogError(postwww.response.Text);
			UpLoadPicModle result = (UpLoadPicModle)Newtonsoft.Json.JsonConvert.DeserializeObject(postwww.response.Text, typeof(UpLoadPicModle));
			if(result.result == 1 ){
				upLoadPicUrl = DownLoadPic.path + result.ImgUrl;
			}
		}
		// The loading indicator is hidden whatever the upload outcome.
		YXFrame.Instanse().HideLoading();
	}
	//分享活动后报告人数
	private void ActShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end){
		if (state == ResponseState.Success)
		{
			Dictionary<string,object> dic;
			// The activity is reported once and id is cleared, so a later success with no new id
			// only shows the message.
			if(id != null){
				dic = new Dictionary<string, object>();
				dic.Add("activityId",id);
				
				Http.Post<ResultModel>(string.Empty,"activity/share.do",dic,new Http.HttpRequestSuccCallback<ResultModel>(ShareCallBack));
				id = null;
			}
			YXFrame.Instanse().ShowMsgBox("分享成功");
		}
		else if (state == ResponseState.Fail)
		{
		}
		else if (state == ResponseState.Cancel)
		{
		}
	}

	private void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		if (state == ResponseState.Success)
		{
			YXFrame.Instanse().ShowMsgBox("分享成功");
		}
		else if (state == ResponseState.Fail)
		{
		}
		else if (state == ResponseState.Cancel)
		{
		}
	}

	private void QuXueShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		if (state == ResponseState.Success)
		{
			//趣学分享成功 替换二维码
			StartCoroutine(UploadScreenshot(false));
			YXFrame.Instanse().ShowMsgBox("分享成功");
		}
		else if (state == ResponseState.Fail)
		{
		}
		else if (state == ResponseState.Cancel)
		{
		}
	}

	
	/// <summary>
	/// The server's reply to the activity report is ignored.
	/// </summary>
	private void ShareCallBack(ResultModel result){
	}

    #region 第三方登录 微信QQ
    /// <summary>
    /// 微信登录
    /// </summary>
    public void WXPlatfromLogin(Http.HttpRequestSuccCallback<PersionAccountHttpPostModel> callback)
    {
        // Only one callback is kept, so a second login call made before the first returns replaces
        // it.
        loginSuccCallback = callback;
        GetUserInfoResultEvent evt = new GetUserInfoResultEvent(GetUserInfoResultHandler);
        ShareSDK.getUserInfo(PlatformType.WeChat, evt);
    }
    /// <summary>
    /// QQ登录 
    /// </summary>
    public void QQPlatfromLogin(Http.HttpRequestSuccCallback<PersionAccountHttpPostModel> callback)
    {
        loginSuccCallback = callback;
        GetUserInfoResultEvent evt = new GetUserInfoResultEvent(GetUserInfoResultHandler);
        ShareSDK.getUserInfo(PlatformType.QQ, evt);
    }
    void AuthResultHandler(ResponseState state, PlatformType type, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            P.LogGreen("AuthResultHandler: success");
        }
        else if (state == ResponseState.Fail)
        {
            P.LogGreen("AuthResultHandler: false");
        }
    }
    /// <summary>
    /// 获取微信和QQ的授权信息
    /// </summary>
    /// <param name="state"></param>
    /// <param name="type"></param>
    /// <param name="user"></param>
    /// <param name="error"></param>
    void GetUserInfoResultHandler(ResponseState state, PlatformType type, Hashtable user, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            // Platform and loginType are recorded before the callback null check, so they change
            // even when no request follows.
            YXFrame.Instanse().ShowLoading("加载中", this.gameObject.transform, new Vector3(0, -560));
            loginPlatForm = type;
            if (type == PlatformType.QQ || type == PlatformType.QZone)
            {
                //登陆类型
                UserAccountInformation.loginType = LOGIN_TYPE.QQLogin;
            }
            else if (type == PlatformType.WeChat)
            {
                UserAccountInformation.loginType = LOGIN_TYPE.WXLogin;
            }
            if (loginSuccCallback == null)
                return;
            //访问用户信息的key需要查阅相关的平台接入文档
            thirdPlatformLoginInfoParam = new Dictionary<string, object>();
            // openid is preferred and uid is the fallback; both are sent under "openid", and if
            // neither exists the key is absent.
            if (user.ContainsKey("openid"))
                thirdPlatformLoginInfoParam.Add("openid", user["openid"]);
            else if (user.ContainsKey("uid"))
                thirdPlatformLoginInfoParam.Add("openid", user["uid"]);
			if(user.ContainsKey("nickname"))
				thirdPlatformLoginInfoParam.Add("name", user["nickname"]);
            if (type == PlatformType.QQ || type == PlatformType.QZone)
            {
                thirdPlatformLoginInfoParam.Add("type", 0);
                if (user.ContainsKey("gender"))
                {
                    // The QQ gender string maps "男" to 0 and any other value to 1.
                    string sex = user["gender"].ToString();
                    int sexInt = 1;//女
                    if (sex == "男")
                    {
                        sexInt = 0;//男
                    }
                    thirdPlatformLoginInfoParam.Add("sex", sexInt);
                }
                if (user.ContainsKey("figureurl_qq_2"))
                    thirdPlatformLoginInfoParam.Add("img", user["figureurl_qq_2"]);
            }
            else if (type == PlatformType.WeChat)
            {
                thirdPlatformLoginInfoParam.Add("type", 1);
                if (user.ContainsKey("sex"))
                {
                    // WeChat's 2 becomes 1 and any other value becomes 0, matching QQ's encoding;
                    // a non-numeric value makes int.Parse throw.
                    int sex = int.Parse(user["sex"].ToString());//男 1 女 2
                    if (sex == 2) sex = 1;
                    else sex = 0;
                    thirdPlatformLoginInfoParam.Add("sex", sex);
                }
                if (user.ContainsKey("headimgurl"))
                    thirdPlatformLoginInfoParam.Add("img", user["headimgurl"]);
            }
            
            thirdPlatformLoginInfoParam.Add("osType", 0);
            // Both the failure and the error paths of the sso request go to
            // ThirdPlatformLoginFailOrError.
            Http.Post<PersionAccountHttpPostModel>(String.Empty, "personAccount/sso.do", thirdPlatformLoginInfoParam, loginSuccCallback,
                ThirdPlatformLoginFailOrError, ThirdPlatformLoginFailOrError);            
        }
        else if (state == ResponseState.Fail)
        {
            // Failure and cancel show a QQ message unless the platform is WeChat.
            loginPlatForm = null;
            YXFrame.Instanse().HideLoading();
            string msg = "QQ登录失败";
            if (type == PlatformType.WeChat)
                msg = "微信登录失败";
            YXFrame.Instanse().ShowMsgBox(msg);
        }
        else if (state == ResponseState.Cancel)
        {
            loginPlatForm = null;
            YXFrame.Instanse().HideLoading();
            string msg = "QQ登录取消";
            if (type == PlatformType.WeChat)
                msg = "微信登录取消";
            YXFrame.Instanse().ShowMsgBox(msg);
        }
    }
    /// <summary>
    /// 微信和QQ 从服务器获取账户信息后出现
    /// </summary>
    /// <param name="message"></param>
    void ThirdPlatformLoginFailOrError(string message)
    {
        YXFrame.Instanse().HideLoading();
        YXFrame.Instanse().ShowMsgBox("登录失败");
        loginPlatForm = null;
        // The login type is cleared too, so a failed server login leaves no platform marked as
        // logged in.
        UserAccountInformation.loginType = null;
    }
    #endregion


    /// <summary>
    /// 退出QQ，微信登录，未登录时不处理
    /// </summary>
    public void ExitLogin()
    {
        // This runs only for a logged-in user whose platform is known; it cancels that platform's
        // authorization and forgets the platform.
        if (UserAccountInformation.isLogin)
        {
            if (loginPlatForm != null)
            {
                ShareSDK.cancelAuthorie((PlatformType)loginPlatForm);
                loginPlatForm = null;
            }
        }
    }
    
}
