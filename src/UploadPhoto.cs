/*
 * Lets the user pick an image and uploads it to the album endpoint while a progress bar runs; the
 * bar is driven by frame time, not by transferred bytes. A click on this object opens a shared
 * selector panel kept on YXFrame, and the panel's callback selectFinish checks the file size and
 * starts the upload coroutine. progressState links the coroutine to Update: states 0 and 1 creep
 * the bar forward, 2 fills it, and 3 hides it and, after a successful upload, asks mineAlbumScript
 * to reload. The coroutine also stores the session cookie and handles an expired-session reply by
 * sending the user to the login page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class UploadPhoto : MonoBehaviour 
{
	public GameObject SelectPhotoPrefab;
	GameObject selectPhotoCache;
	public GameObject LoadingWithProgressprefab;
	private LoadingWithProgress loadingControll = null;

	public Vector3 initLocationPos = new Vector3(0, 0, 0);

	[HideInInspector]
	public MineAlbum mineAlbumScript;
	
	Texture2D te;
		
	// Use this for initialization
	void Start () {

		// Keeps the screen awake while this component exists; OnDestroy restores the system
		// setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		UIEventListener.Get (this.gameObject).onClick = delegate(GameObject go) {
			SelectPhoto();
		};
	}

	public void SelectPhoto()
	{
		te = null;
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.PopUp);

		// The selector is created once under the object named "YXFrame" and cached on the YXFrame
		// instance, so later clicks from any UploadPhoto reuse the same panel.
		if(YXFrame.Instanse().selectPhotoCache == null)
		{
			GameObject obj = NGUITools.AddChild(GameObject.Find("YXFrame"), SelectPhotoPrefab);
			obj.name = "SelectPhoto";
			selectPhotoCache = obj;
			YXFrame.Instanse().selectPhotoCache = obj;
		}
		else
		{
			selectPhotoCache = YXFrame.Instanse().selectPhotoCache;
		}
		selectPhotoCache.transform.localPosition = initLocationPos;
		
		selectPhotoCache.SetActive(true);
		
		selectPhotoCache.GetComponent<SelectPhoto>().Init(selectFinish, "album");

	}

	bool doRefresh = false;
	public void selectFinish(string name)
	{
		// The callback receives a file name relative to persistentDataPath.
		string path  = Application.persistentDataPath + "/" + name;
		if(File.Exists(path))
		{
			FileInfo fileInfo = new FileInfo(path);
			P.LogGreen(fileInfo.Length);
			// The limit is 20 * 1024 * 1024 = 20,971,520 bytes; a file of exactly that size is
			// accepted.
			if(fileInfo.Length > 20 * 1024 * 1024)
			{
				YXFrame.Instanse().ShowMsgBox("上传图片不能超过20M");
				return;
			}

			// Setting state 0 starts Update's progress ramp before the coroutine's first wait
			// ends.
			progressState = 0;
			
			StartCoroutine(uploadAlbumPhoto(path));
			
		}
		else{
			YXFrame.Instanse().ShowMsgBox("文件获取失败，请重新获取");
		}
	}

    void KeepSession()
    {
        // Fires a GET with no callbacks, so its reply is ignored.
        Http.Get<ResultModel>("", "keepSession.do", null, null, null, null);
    }
	
	/// <summary>
	/// Holds the bytes from the last UploadFile call; the upload sends this array.
	/// </summary>
	byte[] b;
	int index;
	public void UploadFile(string name)//http请求调用之前将选择的图片进行格式转换
    {    
		if(File.Exists(name))
        {
            //IO创建文件流    
            FileStream fileStream = new FileStream(name, FileMode.Open, FileAccess.Read);   
            // Reads the whole file into memory in one go; selectFinish has already capped it at 20
            // MB.
            b = new byte[fileStream.Length];
            //将文件流读到字节数组中    
            fileStream.Read(b, 0, (int)fileStream.Length);
            fileStream.Close();   
		}
		else{
			YXFrame.Instanse().ShowMsgBox("文件获取失败，请重新获取");
		}
    }

	/// <summary>
	/// Starts at 3 so Update stays in its idle branch until an upload begins.
	/// </summary>
	int progressState = 3;
	float progress = 0;
	IEnumerator uploadAlbumPhoto(string path)
	{
		yield return new WaitForSeconds(0.02f);
		
		if(File.Exists(path))
		{
			UploadFile(path);
			
			progressState = 1;
			
			WWWForm form = new WWWForm();
			// The session cookie is set both on the form headers and on the request itself.
			form.headers.Add("Cookie", Http.Instance().session);
			form.AddBinaryData("file", b, "uploadAlbum.jpg", "image/png");

			string url = "http://" + Http.Instance().hostAndwp + "SavePhoto.do";
			HTTP.Request postwww = new HTTP.Request("post", url, form);
			postwww.AddHeader("Cookie", Http.Instance().session);
			postwww.Send();

			float? timeOut = null;
			
			//KeepSession心跳
			Invoke("KeepSession", 30 * 60);

			while(!postwww.isDone)
			{
				if(timeOut != null)
				{
					timeOut -= Time.deltaTime;
					if(timeOut <= 0)
					{
						YXFrame.Instanse().StopAllCoroutines();
						postwww.Send();
					}
				}
				yield return null;
			}

			CancelInvoke("KeepSession");

			
			yield return new WaitForSeconds(0.001f);
			
			// From here Update fills the bar toward 1 unless a failure branch below sets state 3
			// first.
			progressState = 2;
			
			if(postwww.response != null)
			{
				if(postwww.response.status == 200)
				{
					ResultModel result = Newtonsoft.Json.JsonConvert.DeserializeObject(postwww.response.Text, typeof(ResultModel)) as ResultModel;
					string setCookie = postwww.response.GetHeader("SET-COOKIE");
					// The cookie is adopted only when no session is stored yet. Splitting on the
					// characters ';' and ' ' keeps the text before the first of either, which is
					// URL-escaped and then has "%3d" turned back into "=".
					if(Http._session == null && !string.IsNullOrEmpty(setCookie))
					{
						string[] cookies = setCookie.Split("; ".ToCharArray());
						Http._session = WWW.EscapeURL(cookies[0]);
						Http._session = Http._session.Replace("%3d", "=");
						P.Log("SetCookie received");
					}
					
					// Result 1 leaves state 2, so Update finishes the bar and then triggers the
					// album refresh. Results 2 and 3 jump to state 3 without a refresh.
					if(result.result == 1)
					{
						doRefresh = true;						
					}
					else if(result.result == 2)
					{
						progressState = 3;
						YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传图片");
					}
					else if(result.result == 3)
					{
						progressState = 3;
						Debug.LogWarning("session失效重连");
						
                        // The logout and redirect run only when sessionTime is 0; otherwise the
                        // upload just ends and the bar hides.
                        if (YXFrame.sessionTime == 0)
                        {
                            YXFrame.RanSessionTime();

							Http.StopAllLoad();
													
							UserAccountInformation.isLogin = false;
							UserAccountInformation.loginType = null;
							
							YXFrame.Instanse().ShowMsgBox ("由于未登陆或长时间未连接，将跳转至登陆页面");
							
							if(!string.IsNullOrEmpty(setCookie))
							{
								string[] cookies = setCookie.Split("; ".ToCharArray());
								Http._session = WWW.EscapeURL(cookies[0]);
								Http._session = Http._session.Replace("%3d", "=");
							}
							
							YXFrame.Instanse().HideLoading();
							
							PageJump.ToPage("Login/LoginPage", null, false, true);
                        }
					}
				}
				else{
					// Both a non-200 status and a missing response end in state 3 with a retry
					// message.
					progressState = 3;
					YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传");			
				}
				
			}
			else{
				progressState = 3;
				YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传");
			}
		}
		else
		{
			progressState = 3;
			YXFrame.Instanse().ShowMsgBox("图片获取失败，请重新获取图片");
		}

		yield return progressState;
	}
	
	//根据图片路径返回ResultSize的Texture组件
	IEnumerator GetReSizeTexture(string url)
	{
		string filePath = "file:///" + url;
		WWW wwwloc = new WWW(filePath);
		while (!wwwloc.isDone)   
		{
			yield return null;
		}
		
		te = wwwloc.texture;
		float w = wwwloc.texture.width;
		float h = wwwloc.texture.height;
		
		if (w >= h)
		{
			if (w > 1024)
			{
				yield return StartCoroutine(ScaleTextureBilinear(wwwloc.texture, (1024f / w)));
			}
		}
		else
		{
			if (h > 1024)
			{
				yield return StartCoroutine(ScaleTextureBilinear(wwwloc.texture, (1024f / h)));
			}
		}
		
		// Images whose longer side is 1024 or less leave te as the loaded texture, unscaled.
		yield return te;
	}
	
	
	IEnumerator ScaleTextureBilinear (Texture2D originalTexture, float scaleFactor) 
	{
		yield return new WaitForSeconds(0.01f);
		te = null;
		te = new Texture2D(Mathf.CeilToInt(originalTexture.width * scaleFactor), Mathf.CeilToInt(originalTexture.height * scaleFactor));
		// Maps each target pixel back to source coordinates. With factor 0.5 the scale is 2, so
		// target x = 3 samples source columns 6 and 7.
		float scale = 1f / scaleFactor;
		int maxX = originalTexture.width - 1;
		int maxY = originalTexture.height - 1;
		for (int y = 0; y < te.height; y++) {
			for (int x = 0; x < te.width; x++) {
				// Bilinear interpolation math from http://en.wikipedia.org/wiki/Bilinear_interpolation
				float targetX = x * scale;
				float targetY = y * scale;
				// Min clamps to the last row and column, so samples at the edge repeat the border
				// pixel.
				int x1 = Mathf.Min(maxX, Mathf.FloorToInt(targetX));
				int y1 = Mathf.Min(maxY, Mathf.FloorToInt(targetY));
				int x2 = Mathf.Min(maxX, x1 + 1);
				int y2 = Mathf.Min(maxY, y1 + 1);
				
				float u = targetX - x1;
				float v = targetY - y1;
				// The four weights come from the fractional offsets u and v and always sum to 1;
				// for u = v = 0.5 each is 0.25.
				float w1 = (1 - u) * (1 - v);
				float w2 = u * (1 - v);
				float w3 = (1 - u) * v;
				float w4 = u * v;
				Color color1 = originalTexture.GetPixel(x1, y1);
				Color color2 = originalTexture.GetPixel(x2, y1);
				Color color3 = originalTexture.GetPixel(x1, y2);
				Color color4 = originalTexture.GetPixel(x2, y2);
				Color color = new Color(Mathf.Clamp01(color1.r * w1 + color2.r * w2 + color3.r * w3 + color4.r * w4), Mathf.Clamp01(color1.g * w1 + color2.g * w2 + color3.g * w3 + color4.g * w4), Mathf.Clamp01(color1.b * w1 + color2.b * w2 + color3.b * w3 + color4.b * w4), Mathf.Clamp01(color1.a * w1 + color2.a * w2 + color3.a * w3 + color4.a * w4));

				te.SetPixel(x, y, color);
			}
			// Pauses every 10 rows so the resize is spread across frames.
			if(y % 10 == 0)
				yield return new WaitForSeconds(0.01f);
			
			progress = 0.1f + (float)y / te.width / 2;//记录进度
		}

		yield return te;
	}

	void ShowProgress()
	{
		// The progress panel is created lazily under the YXFrame object and reused on later calls.
		if(loadingControll == null)
		{
			GameObject p = NGUITools.AddChild(YXFrame.Instanse().gameObject, LoadingWithProgressprefab);
			
			loadingControll = p.GetComponent<LoadingWithProgress>();
		}
		loadingControll.Show(progress);
	}
	
	void HideProgress()
	{
		if(loadingControll != null)
		{
			loadingControll.Hide();
		}
	}
	void Update()
	{
		//进度条时间更新
		if(progressState == 0)//显示进度条
		{
			// Adds 0.01 per frame until progress reaches about 0.1, roughly ten frames.
			if(progress < 0.1)
				progress += 0.01f;
			
			ShowProgress();
		}
		
		if(progressState == 1)//显示进度条
		{
			// The step shrinks as the bar grows: 0.0003 per frame up to 0.5 (about 1,334 frames
			// from 0.1), then 0.00003, 0.000003 and 0.0000003. Past 0.99 it stops, so the bar
			// cannot fill before the reply.
			if(progress <= 0.5)
				progress += 0.0006f / 2;
			if(progress > 0.5f && progress <= 0.6f)
				progress += 0.00006f / 2;
			if(progress > 0.6f && progress <= 0.9f)
				progress += 0.000006f / 2;
			if(progress > 0.9f && progress <= 0.99f)
				progress += 0.0000006f / 2;
			
			ShowProgress();
		}
		
		if(progressState == 2)
		{
			// Adds 0.01 per frame until 1, then switches to state 3; from 0.5 this takes about 50
			// frames.
			if(progress < 1.0)
			{
				progress += 0.01f;
				ShowProgress();
			}
			else{
				progressState = 3;
			}
		}
		
		// Runs on every idle frame: it hides the bar, resets progress, and refreshes the album
		// once per successful upload before clearing the flag.
		if(progressState == 3)
		{
			HideProgress();
			
			progress = 0;
			
			if(doRefresh)
			{
				if(mineAlbumScript != null)
				{
					mineAlbumScript.refreshData();
				}
				
				doRefresh = false;
			}
		}
		
	}

	void OnDestroy() {
		// Restores the system sleep setting and hides any progress panel this component showed.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		HideProgress ();
	}
}
