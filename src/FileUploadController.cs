/*
 * Uploads one local file at a time to a server address as a multipart form and keeps the returned
 * work ids, coordinating through fields that Update polls each frame. A caller sets filePath and
 * currWorkItemData, then calls Init, which names the upload from a timestamp and the file's
 * extension and has UploadFile read the bytes on a background thread. Once fileReadFinish is set
 * while httpStatus is 0, Update starts the upload coroutine; httpStatus then goes to 1 while
 * sending, 2 on success or 3 on failure, and Update animates progress from it. On success the
 * server's id and paths go into currWorkItemData, the work cache and a comma-separated id list,
 * and uploadFinishedCallBack fires once progress reaches 1.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

public class FileUploadController : MonoBehaviour {

	private static FileUploadController instanse;

	/// <summary>
	/// Returns the live instance, creating a GameObject named "uploadFile" with this component when
	/// none exists; Awake also registers any instance placed in a scene.
	/// </summary>
	public static FileUploadController Instanse()
	{
		if(instanse == null)
		{
			GameObject go = new GameObject("uploadFile");
			instanse = go.AddComponent<FileUploadController>();
		}
		return instanse;
	}
	
	void Awake(){
		instanse = this;
	}
	
	/// <summary>
	/// Clears the upload state before destroying; destroying the GameObject also ends coroutines
	/// running on this component.
	/// </summary>
	public void DestoryThis()
	{
		P.Log("FileUploadController--DestoryThis");
		ResetController();
		StopCoroutine("upload");
		UnityEngine.GameObject.Destroy(this.gameObject);
	} 
	
	/// <summary>
	/// Phase read by Init: select or error allow a new upload, upload blocks another, finish
	/// refuses a repeat; compress is set while an image is resized.
	/// </summary>
	public uploadWorkState state = uploadWorkState.select;
	
	/// <summary>
	/// 0 ready to send, 1 request in flight, 2 server accepted, 3 failed; Update branches on it.
	/// </summary>
	public int httpStatus = 0;
	
	public float progress = 0;
	
    public string address = string.Empty;
	
	public string filePath = string.Empty;
	
	public string fileName = string.Empty;
	
	/// <summary>
	/// Bytes to send; kept after a failed upload so a retry resends them without rereading, and
	/// cleared on success or reset.
	/// </summary>
	private byte[] b;
	
	private Texture2D texture;
	
	/// <summary>
	/// Set once b is filled; Update treats it as the trigger to start sending.
	/// </summary>
	private bool fileReadFinish;
	
	public UploadWorkModel resultData;
	
	public int readSize;
	
	
	/// <summary>
	/// Comma-separated ids of works uploaded since the last ClearWorkList.
	/// </summary>
	public string existWorkListString = string.Empty;
	public long activityId;
	public int worknum;
	public ActivityProductionType workType;
	public long? personId;
	public UploadWorkItemData currWorkItemData;
	
	public delegate void UploadFinishedCallBack();
	public static event UploadFinishedCallBack uploadFinishedCallBack;
	
	public System.Collections.Generic.List<UploadWorkItemData> workItemListCache = new System.Collections.Generic.List<UploadWorkItemData>();

	void Update ()
	{
		// upload clears fileReadFinish and sets httpStatus to 1 on its first step, so this starts
		// one coroutine per read.
		if (fileReadFinish && httpStatus == 0)
		{
			P.LogGreen("is running http.......");
			StartCoroutine(upload(b));
		}
		// Simulated progress that slows in bands: at 0.0003 per frame the first half takes about
		// 1667 frames, and each later band steps ten times slower, so the bar creeps below about
		// 0.99 until the reply arrives.
		if(httpStatus == 1)
		{
			if(progress <= 0.5f)
			{
				progress += 0.0003f;
			}
			if(progress > 0.5f && progress <= 0.6f)
			{
				progress += 0.00003f;
			}
			if(progress > 0.6f && progress <= 0.9f)
			{
				progress += 0.000003f;
			}
			if(progress > 0.9f && progress <= 0.99f)
			{
				progress += 0.0000003f;
			}
		}
		// After success the bar rises 0.01 per frame, clamped at 1, before the phase becomes
		// finish and listeners are notified.
		if(httpStatus == 2)
		{
			if(progress < 1)
			{
				progress += 0.01f;
				
				if( progress > 1)
				{
					progress = 1;
				}
			}
			else{
				state = uploadWorkState.finish;
				if(uploadFinishedCallBack != null)
				{
					uploadFinishedCallBack();
				}
			}
			
		}
		if(httpStatus == 3)//error
		{
		}
	}

	/// <summary>
	/// Leaves currWorkItemData, the work cache and the id list alone; ClearWorkList clears those.
	/// </summary>
	public void ResetController()
	{
		state = uploadWorkState.select;
		httpStatus = 0;
	    address = string.Empty;
		filePath = string.Empty;
		fileName = string.Empty;
		resultData = null;
		progress = 0;
		b = null;
		fileReadFinish = false;
		texture = null;
	}
	public void Init(string _address,UISlider _progressBar = null)
	{
		if(state == uploadWorkState.upload)
		{
			YXFrame.Instanse().ShowMsgBox("正在上传中，请等待上传完成");
			return;
		}
		else if(state == uploadWorkState.select || state == uploadWorkState.error)
		{
			// Reset so Update treats already read bytes as ready to send again after an error.
			httpStatus = 0;
		   	address = _address;
			// filePath must contain a dot: its extension from the last dot on is appended to a
			// timestamp, so a ".jpg" file is sent under the timestamp plus ".jpg".
			fileName = TimeUtil.GetTimeStamp(System.DateTime.Now) + filePath.Substring(filePath.LastIndexOf('.'));
		
			resultData = null;
			UploadFile();
		}
		else if(state == uploadWorkState.finish)
		{
			YXFrame.Instanse().ShowMsgBox("上传完成，不需要重复上传");
		}
	}
	
	public void UploadFile()
    {
		// Bytes left from a failed attempt are marked ready at once, and Update resends them.
		fileReadFinish = b != null;
		if(b == null)
		{
			if(File.Exists(filePath))
			{
				
				FileStream fs = new FileStream(filePath,FileMode.Open,FileAccess.Read);
		        b = new byte[fs.Length];
		        // The read runs off the main thread and only fills b, readSize and fileReadFinish,
		        // which Update polls on the main thread.
		        System.Threading.Thread t = new System.Threading.Thread(new ThreadStart (()=>{
				   fileReadFinish = false;
		           readSize = fs.Read(b, 0, (int)fs.Length);
	        		fs.Close();
		     		 fileReadFinish = true;
		        }));
		        t.Start();
			}
			else{
				YXFrame.Instanse().ShowMsgBox("文件获取失败，请重新获取");
			}
		}
		  
    }
	
	/// <summary>
	/// Image path instead of a raw read: loads and downscales the picture, then encodes it as JPG
	/// or PNG by fileName's extension before marking it ready.
	/// </summary>
	IEnumerator UploadPicture()
	{
		fileReadFinish = false;
		if(b == null)
		{
			yield return new WaitForSeconds(0.02f);
	
			if(File.Exists(filePath))
			{
				 yield return StartCoroutine(GetReSizeTexture(filePath));
				 yield return new WaitForSeconds(0.02f);
				 Debug.Log("texture.width:--"+texture.width+"-----texture.height:----"+texture.height);
	        	 string suffix = fileName.Substring(fileName.LastIndexOf(".") + 1).ToLower();
	        	 if(suffix.Equals("jpg"))
	        	 {
	        	 	b = texture.EncodeToJPG();
	        	 }
	        	 else if(suffix.Equals("png"))
	        	 {
	        	 	b = texture.EncodeToPNG();
	        	 }
		    	 fileReadFinish = true;
			}else{
				YXFrame.Instanse().ShowMsgBox("文件获取失败，请重新获取");
			}
		}
	}
	

	void KeepSession()
	{
		Http.Get<ResultModel>(string.Empty,"keepSession.do", null);
	}
	
	IEnumerator upload(byte[] b)
  	{		
		fileReadFinish = false;
  		httpStatus = 1;
  		state = uploadWorkState.upload;
  		
		Debug.Log("address:---"+address);
		
  		WWWForm form = new WWWForm();
	   	// Sends the stored session cookie so the server ties the upload to the logged-in user.
	   	form.headers.Add("Cookie", Http.Instance().session);	
	   	form.AddBinaryData("myfile",b,fileName,"application/octet-stream");
			
	   	form.AddField("title",currWorkItemData.title);

		HTTP.Request postwww = new HTTP.Request("post",address , form);
		postwww.Send();
		// A keep-alive request is scheduled 1800 seconds out for long uploads and cancelled once
		// the request finishes.
		Invoke("KeepSession",1800);
		
	 	while (!postwww.isDone) {
            yield return null;
        }
		CancelInvoke("KeepSession");
        if(postwww.response != null && postwww.response.status == 200)
        {
        	UploadWorkModel result = (UploadWorkModel)JsonConvert.DeserializeObject(postwww.response.Text,typeof(UploadWorkModel));
	      	 P.LogGreen("result:"+postwww.response.Text);
	       	 P.LogGreen("result.path:"+result.path);
	        P.LogGreen("result.pathS:"+result.pathS);
	        P.LogGreen("result.id:"+result.id);
				
			// Only the first cookie pair is kept: splitting on ';' and ' ' leaves name=value
			// first, which is URL-escaped and then has "%3d" turned back into '='.
			string setCookie = postwww.response.GetHeader("SET-COOKIE");
	        if(Http._session == null && !string.IsNullOrEmpty(setCookie))
	        {
		        string[] cookies = setCookie.Split("; ".ToCharArray());
		        Http._session = WWW.EscapeURL(cookies[0]);
		        Http._session = Http._session.Replace("%3d","=");
		        P.Log("SetCookie received");
	        }
	        // result 1 is success, 2 a plain server failure, 3 an expired session.
	        if(result.result == 1)
	        {
        		httpStatus = 2;
				resultData = result;
				fileReadFinish = false;
				// With b cleared, the next upload must read a new file.
				b = null;
				
				//得到结果放到currWorkItemData
				currWorkItemData.workId = result.id;
				currWorkItemData.path = result.path;
				currWorkItemData.pathS = result.pathS;
				
				AddWorkItemListCache();
				AddWorkList(result.id.ToString());
	        }
	        else if(result.result == 2)//失败无其他原因
	        {
	        	httpStatus = 3;//服务器返回上传失败
				state = uploadWorkState.error;
				
				YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传图片");
	        }
			else if(result.result == 3)
	        {
	        	httpStatus = 3;
				state = uploadWorkState.error;
				Debug.LogWarning("session失效重连");
				// sessionTime of 0 gates the logout, so only the first expired-session reply logs
				// the user out, stores any new cookie and jumps to the login page.
				if(YXFrame.sessionTime == 0)
				{
				 			
		            YXFrame.RanSessionTime();
		              
		            Http.StopAllLoad();
		            UserAccountInformation.isLogin = false;
		            UserAccountInformation.loginType = null;
		            
		            YXFrame.Instanse().ShowMsgBox("由于未登陆或长时间未连接，将跳转至登陆页面");
		            
		            if(!string.IsNullOrEmpty(setCookie))
		            {
		                string[] cookies = setCookie.Split("; ".ToCharArray());
		                Http._session = WWW.EscapeURL(cookies[0]);
		                Http._session = Http._session.Replace("%3d","=");
		            }
		            
		             YXFrame.Instanse().HideLoading();
		               
		            PageJump.ToPage("Login/LoginPage");
				}
	        }
        }
        else{
			httpStatus = 3;
			state = uploadWorkState.error;
			YXFrame.Instanse().ShowMsgBox("上传失败，请重新上传");
			P.LogGreen("response is null");
		}
    }

	/// <summary>
	/// 添加创作缓存
	/// </summary>
	public void AddWorkItemListCache()
	{
		// Only items the server gave an id are cached, and an item already in the list is not
		// added again.
		if(currWorkItemData == null || currWorkItemData.workId == 0)
		{
			return;
		}
		if(workItemListCache.Contains(currWorkItemData))
		{
			return;
		}
		
		UploadWorkItemData data = new UploadWorkItemData();
		data = currWorkItemData;
		workItemListCache.Add(data);
	}
	
	/// <summary>
	/// 添加创作对象列表
	/// </summary>
	public void AddWorkList(string id)
	{
		// Ids 12 then 34 give "12" and then "12,34".
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if(existWorkListString.Equals(string.Empty))
		{
			sb.Append(id);
		}
		else{
			sb.Append(existWorkListString+","+id);
		}
		existWorkListString = sb.ToString();
	}
	
	/// <summary>
	/// 清除待发创作列表
	/// </summary>
	public void ClearWorkList()
	{
		existWorkListString = string.Empty;
		workItemListCache.Clear();
		currWorkItemData = null;
	}
	
	IEnumerator GetReSizeTexture(string url)
	{
		Debug.Log("-------GetReSizeTexture-----");
		state = uploadWorkState.compress;
		string filePath = "file:///" + url;
		WWW wwwloc = new WWW(filePath);
		while(!wwwloc.isDone)
		{
			yield return null;
		}
		texture = wwwloc.texture;
		float width = wwwloc.texture.width;
		float height = wwwloc.texture.height;
		
		if (width >= height)
		{
			if (width > 1024)
			{
				yield return StartCoroutine(ScaleTextureBilinear(wwwloc.texture, 1024 / width));
			}
		}
		else
		{
			if (height > 1024)
			{
				yield return StartCoroutine(ScaleTextureBilinear(wwwloc.texture, 1024 / height));
			}
		}
		yield return texture;
	}
	
	/// <summary>
	/// Resamples into a new texture of ceil(size*factor) pixels; each target pixel maps back by
	/// 1/factor and blends its four nearest source pixels, with indices clamped to the last row and
	/// column.
	/// </summary>
	IEnumerator ScaleTextureBilinear(Texture2D originalTexture, float scaleFactor) {
		Debug.Log("-------ScaleTextureBilinear-----");
		yield return new WaitForSeconds(0.01f);
		
        texture = new Texture2D(Mathf.CeilToInt(originalTexture.width * scaleFactor),Mathf.CeilToInt(originalTexture.height * scaleFactor));
        float scale = 1.0f / scaleFactor;
        int maxX = originalTexture.width - 1;
        int maxY = originalTexture.height - 1;
        
        for (int y = 0; y < texture.height; y++){
			for (int x = 0; x < texture.width; x++){
				
				var targetX = x * scale;
				var targetY = y * scale;
				var x1 = Mathf.Min(maxX, Mathf.FloorToInt(targetX));
				var y1 = Mathf.Min(maxY, Mathf.FloorToInt(targetY));
				var x2 = Mathf.Min(maxX, x1 + 1);
				var y2 = Mathf.Min(maxY, y1 + 1);
				
				// The four weights sum to 1: u = 0.25 and v = 0.5 give 0.375, 0.125, 0.375 and
				// 0.125.
				var u = targetX - x1;
				var v = targetY - y1;
				var w1 = (1 - u) * (1 - v);
				var w2 = u * (1 - v);
				var w3 = (1 - u) * v;
				var w4 = u * v;

				Color color1 = originalTexture.GetPixel(x1, y1);
				Color color2 = originalTexture.GetPixel(x2, y1);
				Color color3 = originalTexture.GetPixel(x1, y2);
				Color color4 = originalTexture.GetPixel(x2, y2);
				
				Color color = new Color(
				   Mathf.Clamp01(color1.r * w1 + color2.r * w2 + color3.r * w3 + color4.r * w4),
				   Mathf.Clamp01(color1.g * w1 + color2.g * w2 + color3.g * w3 + color4.g * w4),
				   Mathf.Clamp01(color1.b * w1 + color2.b * w2 + color3.b * w3 + color4.b * w4),
				   Mathf.Clamp01(color1.a * w1 + color2.a * w2 + color3.a * w3 + color4.a * w4)
				);
				
				texture.SetPixel(x, y, color);
			}
			// Pausing every 10 rows spreads the per-pixel work across frames instead of stalling
			// one.
			if(y%10 == 0)
			{
				yield return new WaitForSeconds(0.01f);
			}
		}
		Debug.Log("target.width:--"+texture.width+"-----target.height:----"+texture.height);
       yield return texture;
    }
}
