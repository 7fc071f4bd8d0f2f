/*
 * Root MonoBehaviour that scales the NGUI root to the screen while keeping a 720-unit design
 * width, and keeps itself in static rootInstance. It also receives strings from native code:
 * pushed city names, "lat,lng" positions, payment results, a log switch and a device token. Its
 * helpers call methods on the current Android activity, and it passes saved PNG paths to a static
 * Java method.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIRootInit : MonoBehaviour {

	public static int StateBarHeight = 50;
	public static UIRootInit rootInstance;
	public static AndroidJavaClass plugin;

	//推送的城市名字
	string _pushCityName;

	//定位到的城市名
	public string PushCityName
	{
		get{ return _pushCityName;}
	}

	void Awake()
	{
		UIRoot root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		if (root != null) {
			// Height is scaled to keep the width at 720 units; a 1080x1920 screen gives
			// 1920*720/1080 = 1280.
			FrameConst.screenHeight = Screen.height * FrameConst.standardWidth / Screen.width;
			root.GetComponent<UIRoot>().manualHeight = (int)FrameConst.screenHeight;

			// Expects a child named "ViewAnchor" under the root and sizes it to the same design
			// dimensions.
			var viewAnchor = root.gameObject.transform.FindChild("ViewAnchor").gameObject;
			var viewAnchorWidget = viewAnchor.GetComponent<UIWidget>();
			viewAnchorWidget.width  = (int)FrameConst.standardWidth;
			viewAnchorWidget.height = (int)FrameConst.screenHeight;
		}


		rootInstance = this;
	}
	/// <summary>
	/// Calls a method on Unity's current Android activity; failures are only logged, with the
	/// method name and argument.
	/// </summary>
	public void CallAndroidFunction(string functionName, string param)
	{
		try{
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			activityObject.Call(functionName, param);	
		}catch(Exception e){
			Debug.LogWarning(e.Message+"===>"+functionName+":"+param);
		}
	}
	public void CallAndroidFunction(string functionName, object[] param)
	{
		try{
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			activityObject.Call(functionName, param);
		}catch(Exception e){
			Debug.LogWarning(e.Message);
		}
	}
	public void CallAndroidFunction(string functionName, string param ,out string returnValue)
	{
		try{
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			// returnValue is null whenever the call throws.
			returnValue = activityObject.Call<string>(functionName, param);
		}catch(Exception){
			returnValue = null;
		}
	}

	//安卓调用推送过来的城市名字
	public void PushMyCityNameFromAndroid(string cityName)
	{
		ObletroTool.GetMyPosition();
		// Only the first pushed name is kept while GPSPushCityName is empty; later pushes are
		// ignored.
		if((UserAccountInformation.GPSPushCityName ==null)||(UserAccountInformation.GPSPushCityName == string.Empty))
		{
				P.LogGreen("cityName111111111111111111111111111111111111:" + cityName);
                _pushCityName = cityName;
                UserAccountInformation.GPSPushCityName = _pushCityName;
                //一旦收到推送,那么就进行立即更新
				StartCoroutine ("PushCityIE");
		}

	}
    /// <summary>
    /// Checks every 0.2 s until the home page object exists, then switches it to the pushed city
    /// once.
    /// </summary>
    IEnumerator PushCityIE()
    {
        while (true)
        {
            if (GameObject.Find("Home(Clone)") != null)
            {
                //取得当前主界面的architecture
				GameObject.Find("Home(Clone)").GetComponent<GpsCityScript>().ChangeToPushCity();
				StopCoroutine ("PushCityIE");
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }

    }
	//计算服务器列表传过来的帖子与用户距离
	public double CalcDistance(double? longitude, double? latitude)
	{
		//地球半径
		double EARTH_RADIUS = 6371; 
		// A return of 0 can mean the post or the user has no coordinates, not only zero distance.
		if (!longitude.HasValue || !latitude.HasValue) {
			return 0.0f;
		}
		//每次更新弄都先更新一下位置
		if (UserAccountInformation.longitude == null || UserAccountInformation.latitude == null) {
			ObletroTool.GetMyPosition ();		
		}
		if (UserAccountInformation.longitude == null || UserAccountInformation.latitude == null) {
			return 0.0f;		
		}

			var radLng = longitude.Value / 180.0 * Math.PI;
			var radLat = latitude.Value/ 180.0 * Math.PI;
			var myLng = (double)UserAccountInformation.longitude/ 180.0 * Math.PI;
			var myLat = (double)UserAccountInformation.latitude/ 180.0 * Math.PI;
			// Clamping to [-1, 1] stops rounding from pushing the cosine out of Acos's domain and
			// producing NaN.
			return Math.Acos(Math.Max(-1.0, Math.Min(1.0, Math.Sin(radLat) * Math.Sin(myLat) + Math.Cos(radLat) * Math.Cos(myLat) * Math.Cos(myLng - radLng)))) * EARTH_RADIUS;	
	}
	//获取我的地理位置
	public void GetMyPositionJWD(string jwd)
	{
		if(jwd == null)
		return;

		// Expects "latitude,longitude", e.g. "31.2,121.5" sets latitude 31.2 and longitude 121.5;
		// fewer than two parts or non-numbers throw.
		string[] splitjwd = jwd.Split(new char[] {','});
		UserAccountInformation.longitude = double.Parse(splitjwd[1]);
		UserAccountInformation.latitude = double.Parse(splitjwd[0]);	


	}

	public void OpenMapForIOS(string parm)
	{
		//固定传参方式：Latitude(这个位置的纬度)+"," + longtitude（这个位置的经度）+ ";" +Latitude(我的纬度)+ "," + longitude(我的经度) +　";" + adress(你要去哪，详细地址，括号中不能有东西，否则出错）

		SdkToIos.MapInitSDK(parm);
	}

	/// <summary>
	///  成功回调
	/// </summary>
	public void PaySuccessCallBack(string s)
	{
 		YXFrame.Instanse ().ShowMsgBox ("支付成功");
	}

	/// <summary>
	///  正在充值
	/// </summary>
	public void PayingCallBack(string s)
	{
 		YXFrame.Instanse().ShowMsgBox("正在支付");
	}
	/// <summary>
	///  失败
	/// </summary>
	public void PayFailCallBack(string s)
	{
		YXFrame.Instanse().ShowMsgBox("支付失败");
	}

	//判断是否能打印log信息
	public void IOSPlatformSetPLogEnabled(string en)
	{
		// Only the exact string "true" enables logging; anything else disables it.
		if(en.Equals("true")){
			P.SetEnable(true);
		}else
		{
			P.SetEnable(false);
		}

	}

	//存储方法
	//存储方法
	private void GetDeviceToken(string token)
	{
		UserAccountInformation.DeviceToken = token;
	}

	//传递图片
	public void SavePic(Texture texture)
	{
		// Only on Android: the texture must be a Texture2D, is written as a timestamped PNG, and
		// its path is passed to a static method of the app's Java activity class.
		if (Application.platform == RuntimePlatform.Android) {
			plugin = new AndroidJavaClass("com.pelrivo.selbevex.MainStartActivity");
			var tempfilepath = string.Empty + Application.persistentDataPath + "/" + System.DateTime.Now.ToString ("yyyyMMddHHmmss") + ".png";

			Texture2D t1 = (Texture2D)texture;
			byte[] bytes1 = t1.EncodeToPNG();
			System.IO.File.WriteAllBytes (tempfilepath, bytes1);

			if (plugin!=null) {
				plugin.CallStatic ("savebuttonClicked", tempfilepath);
			}
		}
	}

}
