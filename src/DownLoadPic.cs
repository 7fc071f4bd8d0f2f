using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Random = UnityEngine.Random;
using System.Threading;

public class DownLoadPic
{
	/// <summary>
	/// Base for relative image names; DownloadText.HaveDone overwrites it from the downloaded
	/// server settings before any later download uses it.
	/// </summary>
	public static string path = "http://203.0.113.10:80/";
	/// <summary>
	/// All cached files sit directly in this folder, which the GetImg overloads create on first
	/// use.
	/// </summary>
	static string localPath = Application.persistentDataPath + "/ImageCache/";

		//  actionName：图片路径   uiTexture：图片    SuccessCallBack：成功后的回调函数       ErrorCallBack：失败后的回调函数
	public static IEnumerator GetImg(string actionName,UITexture uiTexture, Action SuccessCallBack = null, Action ErrorCallBack = null,UILabel processLabel = null,float duration = 0.6f)
	{
		// Null, empty, and names of 3 characters or fewer all end the coroutine after
		// ErrorCallBack, with nothing assigned to uiTexture.
		if (actionName == null || actionName == string.Empty)
		{
			if (ErrorCallBack!=null)
			{
					ErrorCallBack ();
			}
			yield break;
		}
		if (actionName.Length <=3)
		{
			if (ErrorCallBack!=null)
			{
				ErrorCallBack ();
			}
			yield break;
		}
		// Slashes become hyphens so a nested name maps to one file in the flat cache folder, e.g.
		// "shop/12/a.jpg" becomes "shop-12-a.jpg".
		var picName = actionName.Replace("/", "-");
		// When the folder has just been created, the cache lookup in the else branch is skipped
		// and the code goes straight to the download.
		if (!Directory.Exists(localPath))
		{
			Directory.CreateDirectory(localPath);
		}
		else//如果目录存在并且存在这个文件就去那取
		{
			if (File.Exists(localPath + picName))
			{
				var filePath = "file:///" +localPath+ picName;
				var wwwloc = new WWW(filePath);

				while (!wwwloc.isDone)
				{
					yield return null;
				}
				// The texture is made almost transparent first so it can fade in rather than pop
				// in.
				uiTexture.color = new Color(1,1,1,0.01f);
				Texture2D te = wwwloc.texture;
				te.Compress(true);
				// The cache path only reuses a TweenAlpha already on the object; without one, the
				// texture is shown at full opacity with no fade.
				TweenAlpha talpha = uiTexture.gameObject.GetComponent<TweenAlpha>();
				if (talpha != null)
				{
					talpha.ResetToBeginning();
					talpha.from = 0;
					talpha.to = 1;
					talpha.delay = 0.1f;
					talpha.duration = duration;
					uiTexture.mainTexture = te;
                    yield return null;
					talpha.PlayForward();
					// Once the fade ends, the tween component removes itself, so a later load of a
					// cached image finds no TweenAlpha and appears without a fade.
					EventDelegate.Set (talpha.onFinished, () => {
						GameObject.Destroy(talpha);

					});
					Resources.UnloadUnusedAssets();
				}else{
					uiTexture.color = new Color(1,1,1,1);
					uiTexture.mainTexture = te;
				}

				wwwloc.Dispose();
				if (SuccessCallBack != null)
				{
					SuccessCallBack();
				}
				wwwloc.Dispose();
				yield break;
			}
		}

		WWW www;
		// Any name containing "http:" is fetched as a full URL; every other name is appended to
		// the base path.
		if (!actionName.Contains("http:"))
		{
			www = new WWW(path + actionName);
		}else{
			www = new WWW(actionName);
		}
		while (!www.isDone)
		{
			if (processLabel != null) {
				processLabel.gameObject.SetActive (true);
				// The label shows the first two characters of the progress value's string; a
				// string shorter than two characters leaves the label as it was.
				if (www.progress.ToString ().Length >= 2) {
					processLabel.text = www.progress.ToString ().Substring (0, 2);
				}
            }
			yield return null;

		}
        if (www.error == null)
        {
			uiTexture.color = new Color(1,1,1,0.01f);
			Texture2D tex = www.texture;

			// PNG bytes are taken before Compress, so the cache file holds the texture as it was
			// downloaded.
			byte[] pngData = tex.EncodeToPNG();
            tex.Compress(true);
			TweenAlpha talpha = uiTexture.gameObject.AddComponent<TweenAlpha>();
			talpha.from = 0;
			talpha.to = 1;
			talpha.delay = 0.1f;
			talpha.duration = duration;
            uiTexture.mainTexture = tex;
			yield return null;
			talpha.PlayForward();
			// The write runs off the main thread and is not awaited, so SuccessCallBack can fire
			// before the cache file exists.
			var thread = new System.Threading.Thread(() =>
            {
                File.WriteAllBytes(localPath + picName, pngData);
            });
            thread.Priority = System.Threading.ThreadPriority.Lowest;
            thread.Start();
            if (SuccessCallBack != null)
            {
                SuccessCallBack();
            }
        }else{
			// On failure the texture is restored to full opacity, and only ErrorCallBack reports
			// it.
			Debug.LogWarning(path + actionName + "      " + www.error);
			uiTexture.color = new Color(1,1,1,1);
			if (ErrorCallBack != null)
            {
                ErrorCallBack();
            }
        }



        Resources.UnloadUnusedAssets();
        www.Dispose();
    }

	//actionName：传进来的图片链接
	//第一个参数是参照图片的名字，本地路径+名字 和图片链接的名字相同
	public static IEnumerator GetImg(string actionName, DownLoadTextureDelegate CallBack = null)
	{

		// Short names end silently; this overload has no error callback and never calls CallBack
		// on failure.
		if (actionName.Length <= 3)
		{
			yield break;
		}
		var picName = actionName.Replace("/", "-");
		if (!Directory.Exists(localPath))
		{
			Directory.CreateDirectory(localPath);
		}
		//如果目录存在并且存在这个文件就去那取
		{
			// Unlike the first overload, this one checks the cache even right after creating the
			// folder.
			if (File.Exists(localPath + picName))
			{
				string filePath;
				if (!picName.Contains("http:"))
				{
					filePath = "file:///" + localPath + picName;
				}else{
					filePath = "file:///" + localPath + picName;
				}
				var wwwloc = new WWW(filePath);

				while (!wwwloc.isDone)
				{
					yield return null;
				}
				// A failed cache read ends the coroutine without a callback; it does not fall back
				// to downloading.
				if (wwwloc.error == null)
				{
					Texture2D tex = wwwloc.texture;
					if (CallBack != null)
					{
						CallBack(tex);
					}
					yield break;
				}
			}
			else
			{
				WWW www;
				if (!actionName.Contains("http:"))
				{
					www = new WWW(path + actionName);
				}else{
					www = new WWW(actionName);
				}
				Debug.Log("download "+path + actionName);
				while (!www.isDone)
				{
					yield return null;
				}

				if (www.error == null)
				{
					// A null texture is only logged; the code still goes on to encode it.
					if (www.texture == null) {
						P.Log ("pic is null");
					}
					Texture2D tex = www.texture;

					byte[] pngData = tex.EncodeToPNG();
					tex.Compress(true);
					var thread = new System.Threading.Thread(() =>
						{
							File.WriteAllBytes(localPath + picName, pngData);
						});
					thread.Priority = System.Threading.ThreadPriority.Lowest;
					thread.Start();
					if (CallBack != null)
					{
						CallBack(tex);
					}
				}else{
					Debug.LogWarning(www.error);
				}

				Resources.UnloadUnusedAssets();
				www.Dispose();
			}
		}
	}
	//浏览页面下载并保存图片的方法
	public static IEnumerator GetImg(string actionName, int index,CallBack callBack = null)
	{
		// The index is passed back untouched so the caller can match each texture to the slot that
		// asked for it.
		if (actionName == null)
		{
			yield break;
		}
		if (actionName.Length <= 3) {
			yield break;
		}
		var picName = actionName.Replace("/", "-");
		Texture texture;

		if (!Directory.Exists (localPath)) {
			Directory.CreateDirectory (localPath);
		} else {//所有的数据缓存都放在这里
			// A cache hit hands the compressed texture to callBack and never touches the network.
			if (File.Exists (localPath + picName)) {
				var filePath = "file:///" + localPath + picName;
				var wwwloc = new WWW (filePath);
				while (!wwwloc.isDone) {
					yield return null;
				}
				Texture2D te = wwwloc.texture;
				te.Compress (true);
				texture = te;
				if (callBack != null) {
					callBack (index, texture);
				}
				wwwloc.Dispose ();
				yield break;
			}
		}




		WWW www;
		if (!actionName.Contains("http:"))
		{
			www = new WWW (path + actionName);
		} else {
			www = new WWW (actionName);
		}
		while (!www.isDone) {
			yield return null;
		}
		if (www.error == null) {
			Texture2D tex = www.texture;
			var pngData = tex.EncodeToPNG();
			tex.Compress(true);
			texture = tex;

			var thread = new System.Threading.Thread(() =>
				{
					File.WriteAllBytes(localPath + picName, pngData);
				});
			thread.Priority = System.Threading.ThreadPriority.Lowest;
			thread.Start();
			//回调函数往外面传递，传到调用这个CallBack这个方法的方法里
			if (callBack != null) {
				callBack (index, texture);
			}
		} else {
			// Download errors are only logged; callBack is not invoked.
			P.LogWarning (path + actionName + "      " + www.error);

		}
		Resources.UnloadUnusedAssets();
		texture = null;
		www.Dispose ();
	}
	public static IEnumerator DownLoadTexture(int index,string actionName, UITexture uiTexture, ImageLoading.IconType iconType = ImageLoading.IconType.ICON_SMALL,DownLoadTextureSucDelegate CallBack = null)
	{
		// Always requests base path plus name, with no "http:" check and no disk cache.
		if(actionName.Length <= 3)
		{
			yield break;
		}
		var www = new WWW(path + actionName);
		// A temporary object is used to create the loading child under uiTexture and is destroyed
		// right after; the spinner child itself is removed only on success.
		GameObject container = new GameObject ();
		var loading = NGUITools.AddChild (uiTexture.gameObject, container);
		ImageLoading imageLoading = loading.AddComponent<ImageLoading> ();
		imageLoading.showLoading (uiTexture, iconType);
		NGUITools.Destroy (container);

		while (!www.isDone)
		{
			yield return null;
		}
		if (www.error == null)
		{
			NGUITools.Destroy (loading);
			TweenAlpha talpha = uiTexture.gameObject.AddComponent<TweenAlpha>();
			// The texture starts fully transparent and fades to opaque after a 0.3 s delay.
			uiTexture.color = new Color(1,1,1,0);
			talpha.from = 0;
			talpha.to = 1;
			talpha.delay = 0.3f;
			Texture2D tex = www.texture;

			byte[] pngData = tex.EncodeToPNG();
			uiTexture.mainTexture = tex;
			talpha.PlayForward ();
			if (CallBack != null)
			{
				CallBack(index,actionName,tex);
			}

		}else{
			Debug.LogWarning(path + actionName + ";" + www.error);
		}
		www.Dispose();
	}
	/// <summary>
	/// Receives the caller's index together with the loaded texture.
	/// </summary>
	public delegate void CallBack(int index,Texture pic);
	//搜索结果界面
	public static IEnumerator SearchResultPageDownLoadTexture (int index, string actionName, ImageLoading.IconType iconType = ImageLoading.IconType.ICON_SMALL,SearchResultPageDownLoadTextureSucDelegate CallBack = null)
	{
		// The in-memory cache is keyed by actionName; on a hit the callback runs at once and
		// nothing is downloaded.
		if(Cache.Instanse().HasPicture(actionName)){
			if (CallBack != null)
			{
				CallBack(index, (UnityEngine.Texture2D)Cache.Instanse().GetTexture(actionName));
			}
		}else{
			var www = new WWW(path + actionName);
			while (!www.isDone)
			{
				yield return null;
			}
			if (www.error == null)
			{
				Texture2D tex = www.texture;

				byte[] pngData = tex.EncodeToPNG();
				// Storing the downloaded texture lets later requests for the same name take the
				// cache-hit branch above.
				Cache.Instanse().PutPictureInCache(actionName, tex);

				if (CallBack != null)
				{
					CallBack(index, tex);
				}
			}else{
				Debug.LogWarning(path + actionName + ";" + www.error);
			}
			www.Dispose();
		}

	}
	/// <summary>
	/// Callback types for the search page, DownLoadTexture and the second GetImg overload.
	/// </summary>
	public delegate void SearchResultPageDownLoadTextureSucDelegate(int index,Texture t);
	public delegate void DownLoadTextureSucDelegate(int index,string actionName,Texture t);
	public delegate void DownLoadTextureDelegate (Texture t);
}
