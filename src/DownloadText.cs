/*
 * Startup controller that downloads a settings text file, parses it as IpSettings JSON, and checks
 * its version against the "Vision" value in PlayerPrefs. GetText stores the response in static `s`
 * and calls HaveDone, which reads it. A mismatch shows the update panel. A match points Http and
 * DownLoadPic at the configured servers and sets IpIsOK. GetText uses the static msgbox, which
 * Awake assigns before starting it. DownLoadUpdate saves the update package to disk and opens it.
 * Awake also loads the city list, either from NativeStorage or from an embedded string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
public class DownloadText : MonoBehaviour {
	private string filename = "c.txt";
	static string localPath;

	public static string path = "http://203.0.113.11:8081/";
	private static string s;
	public YXFrame yxf;

	public GameObject UpdateVersion;
	public string citysText;
	public  static IpSettings ipSettings;
	public TipDialog mbox;
	static TipDialog msgbox;
	public GameObject loadOnce;

	private UILabel processBar;
	private BoxCollider DownloadBtn;
	/// <summary>
	/// Stays true until a settings file parses, so later Awake calls skip the fetch while earlier
	/// runs are still failing.
	/// </summary>
	static bool isOnce = true;
	[HideInInspector]
	public static bool IpIsOK;
	public static IEnumerator GetText(string actionName, System.Action CallBack = null)
	{
		var www = new WWW(path + actionName);
		P.Log ("download " + path + actionName);
		while (!www.isDone)
		{
			yield return null;
		}
		if (www.error == null)
		{
			// Relies on Awake having copied mbox into the static msgbox.
			msgbox.gameObject.SetActive (false);

			s = www.text;
			Debug.LogWarning(s);
			if (CallBack != null)
			{
				CallBack();
			}
		}
		else
		{
			Debug.LogWarning(www.error);
			msgbox.lab.text = "无法连接到服务器";
			msgbox.gameObject.SetActive (true);
			// A failed fetch shows the message for 5 seconds and then quits the application.
			yield return new WaitForSeconds (5.0f);
			Application.Quit ();

		}
		
	}
	void Awake()
	{
		yxf.ShowLoading(null, null);
		localPath = Application.persistentDataPath + "/ImageCache/";
		Screen.sleepTimeout = 600;
		TouchScreenKeyboard.hideInput = false;
		processBar = UpdateVersion.GetComponent<UpdateVersion>().processBar;
		DownloadBtn = UpdateVersion.GetComponent<UpdateVersion>().Now.GetComponent<BoxCollider>();
		loadOnce.SetActive (false);
		if (isOnce) {
			msgbox = mbox;
			Application.targetFrameRate = 35; 

			Application.runInBackground = false;
			// The build's version string is saved so HaveDone can compare it with the server's
			// version.
			if(Settings.vision!=null)
			{
				PlayerPrefs.SetString("Vision", Settings.vision);
			}
			StartCoroutine(GetText(filename,HaveDone));
		}
		try{
			// Any exception while reading or parsing the city list is only logged.
			if (!NativeStorage.HasKey("cityList"))
			{
				GetCitysText();
			}else{
				if (NativeStorage.HasKey("cityList"))
				{
					Dictionary<string, long> cityList = NativeStorage.GetObject<Dictionary<string, long>>("cityList");
					UserAccountInformation.cityList = cityList;
				}

			}
		}catch (Exception e){
			P.LogError (e.Message);
		}

	}


	void HaveDone()
	{
		if(s != null && s != string.Empty){
			try{
				ipSettings = (IpSettings)JsonConvert.DeserializeObject(s,typeof(IpSettings));
				isOnce = false;
				// For example, a stored "1.2" against a server v of "1.3" shows "有新版本1.3版" and
				// hides the loading view.
				if (ipSettings.v != PlayerPrefs.GetString("Vision")) {
					Debug.LogWarning("版本不匹配!");
					UpdateVersion.GetComponent<UpdateVersion> ().textLabel.text = "有新版本" +ipSettings.v+ "版，请下载更新！";
					UpdateVersion.SetActive (true);
					yxf.HideLoading ();
				} else {
					//更改OK
					Http.Instance().host = ipSettings.wi + "/" + ipSettings.wn;
					// With wi "h", wp "8080" and wn "app", hostAndwp becomes "h:8080/app/" and
					// host becomes "h/app".
					Http.Instance ().hostAndwp = ipSettings.wi +":"+ipSettings.wp+ "/" + ipSettings.wn + "/";
					DownLoadPic.path = "http://"+ipSettings.pi+":"+ipSettings.pp+"/";
					Settings.st = ipSettings.st;
					msgbox.lab.text = "版本检测OK，正在进入";

					// IpIsOK is set by a later Invoke, not inside this call.
					Invoke ("EnableYXFrame", 0.0f);//这里用InvokeTime就会错误
					Destroy (loadOnce);
				}

			}catch(Exception e){
				Debug.LogWarning (e.Message);
			}

		}
	}

	void EnableYXFrame()
	{
		IpIsOK = true;

	}
	public void OnperUrl()
	{
		StartCoroutine(DownLoadUpdate());
		// The button stays disabled during the download and is re-enabled only on error.
		DownloadBtn.enabled = false;
	}
	IEnumerator DownLoadUpdate()
	{
		var www = new WWW(ipSettings.u);

		while (!www.isDone){
			// Progress is shown as a whole percentage, e.g. 0.427 shows "42%".
			processBar.text = ((int)(www.progress*100)).ToString()+"%";

			yield return null;
		}
		if (www.error == null){
			if (!Directory.Exists(localPath))
			{
				Directory.CreateDirectory(localPath);
			}
			processBar.text = "100%";
			yield return null;
			var bytes = www.bytes;
			www.Dispose();
			// The package is written into the image cache folder and then opened by path.
			File.WriteAllBytes(localPath + "selbevex.apk", bytes); 
			processBar.text = "准备安装";
			yield return null;
			Application.OpenURL(localPath+"selbevex.apk");
			processBar.gameObject.SetActive(false);

		}else{
			YXFrame.Instanse().ShowMsgBox(www.error);
			DownloadBtn.enabled = true;
		}
	}

	private void GetCitysText()
	{
		citysText = CityListStr.cityListStr;
		// Parses the embedded city JSON and hands its rows to ObletroTool.ParseCityCode.
		SearcityHttpGetModel JsonObject = (SearcityHttpGetModel)JsonConvert.DeserializeObject(citysText, typeof (SearcityHttpGetModel));
		ObletroTool.ParseCityCode(JsonObject.rows);
	}
}
