/*
 * Shows a read-only tile for an existing work, with a truncated title and a thumbnail. The
 * scroll-drag setup, placeholders and thumbnail loading mirror UploadWorkItem. A click opens the
 * work, but image and video only open from a local filePath, and text needs textContent and a
 * workId.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class previewWorkItem : MonoBehaviour {
	public UITexture previewTexture;
	public UILabel titleLabel;
	public UploadWorkItemData data;

	private Texture localImgTexture;
	private Texture smallTexture;

	/// <summary>
	/// Start reads data.type, so data must already be set, for example by InitUploadedWork, before
	/// Start runs.
	/// </summary>
	void Start(){

		UIScrollView pageSc  = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
		BoxCollider[] all = this.gameObject.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider boxCollider in all)
		{
			UIDragScrollView dragScro = boxCollider.gameObject.GetComponent<UIDragScrollView>();
			if(dragScro==null)
			{
				dragScro = boxCollider.gameObject.AddComponent<UIDragScrollView>();
				dragScro.scrollView = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView.GetComponent<UIScrollView>();
			}

			YXBodyScrollViewDrag y = boxCollider.gameObject.AddComponent<YXBodyScrollViewDrag>();
			y.scrollView = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetYXBodyScript().scrollView;;
		}

		UIEventListener.Get(this.gameObject).onClick = PreviewWork;

		if(data.type==ActivityProductionType.Video)
		{
			
			this.previewTexture.mainTexture =  Resources.Load("Textures/Activity/video_default") as Texture;
		}else if(data.type == ActivityProductionType.Text)
		{
			this.previewTexture.mainTexture = Resources.Load("Textures/Activity/text_default") as Texture;
		}else
		{
			if(data.type == ActivityProductionType.Image)
			{
				this.previewTexture.mainTexture = Resources.Load("Textures/Activity/pic_default") as Texture;	
			}
		}
	}

	/// <summary>
	/// Titles longer than 16 characters are cut to 13 plus "...". A 20-character title therefore
	/// shows as 16 characters. The title must not be null.
	/// </summary>
	public void InitUploadedWork(UploadWorkItemData param)
	{
		this.data = param;
		if(data.title.Length>16)
		{
			this.titleLabel.text = data.title.Substring(0,13) + "...";
		}else
		{
			this.titleLabel.text = data.title;
		}

		if(data.type==ActivityProductionType.Video)
		{
			
			this.previewTexture.mainTexture =  Resources.Load("Textures/Activity/video_default") as Texture;
		}else if(data.type == ActivityProductionType.Text)
		{
			this.previewTexture.mainTexture = Resources.Load("Textures/Activity/text_default") as Texture;
		}else
		{
			LoadTexture();	
		}
	}

	/// <summary>
	/// Loading follows the same order as UploadWorkItem: the cached or downloaded pathS image
	/// first, then the local file, otherwise nothing.
	/// </summary>
	public void LoadTexture()
	{
		if(data.pathS == null || data.pathS.Equals(string.Empty))
		{	
			if(data.filePath == null || data.filePath.Equals(string.Empty))
			{
				return;
			}
			StartCoroutine(loadLocalTexture());

		}else
		{
			P.LogGreen("小图作为缩略图");
			if(smallTexture==null)
			{
				StartCoroutine(DownLoadPic.GetImg(data.pathS,(t=>
				{
					this.smallTexture = t;
					this.previewTexture.mainTexture = smallTexture;
				})));	
			}else
			{
				this.previewTexture.mainTexture = smallTexture;
			}

		}
	}
		
	private IEnumerator loadLocalTexture()
	{
		P.LogGreen("本地图片作为缩略图");
		if(localImgTexture == null)
		{
			string localPath = "file:///" + data.filePath;
			WWW wwwloc = new WWW(localPath);
			while(!wwwloc.isDone)
			{
				yield return null;
			}
			this.localImgTexture = wwwloc.texture;
			this.previewTexture.mainTexture = localImgTexture;
		}else
		{
			this.previewTexture.mainTexture = localImgTexture;
		}
	}

	/// <summary>
	/// Each type returns early when its content is empty. Image and video need a local filePath
	/// here, so server-only works do not open.
	/// </summary>
	private void PreviewWork (GameObject go)
	{
		if(data.type == ActivityProductionType.Text)
		{
			P.LogGreen("data.textContent=" + data.textContent);
			if(data.textContent == null || data.textContent.Equals(string.Empty))
			{
				return;
			}
			playTextContent();;
		}

		if(data.type == ActivityProductionType.Image)
		{
			P.LogGreen("data.filePath=" + data.filePath);
			P.LogGreen("data.paths=" + data.pathS);
			if(data.filePath == null || data.filePath.Equals(string.Empty))
			{
				return;
			}
			playImg();
		}

		if(data.type == ActivityProductionType.Video)
		{
			P.LogGreen("data.filePath=" + data.filePath);
			if(data.filePath == null || data.filePath.Equals(string.Empty))
			{
				return;
			}
			playVideo();	
		}


	}




	private void playTextContent()
	{
		if(data.workId != 0)
		{
			var option = new Dictionary<string,object>();
			option.Add("url","http://"+ Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id="+ this.data.workId);
			option.Add("title",data.title);
			YXFrame.Instanse().ToPage("WebPage",option,true,true);

			P.Log("url:-----" + "http://"+ Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id="+ this.data.workId);
		}
	}

	/// <summary>
	/// Hands the local file path to the Android native image viewer.
	/// </summary>
	private void playImg()
	{

		UIRootInit.rootInstance.CallAndroidFunction("playNativeImg", data.filePath);		
	}

	/// <summary>
	/// Hands the local file path to the Android native video player.
	/// </summary>
	private void playVideo()
	{
		UIRootInit.rootInstance.CallAndroidFunction("playNativeMovie", data.filePath);
	}

	void Update()
	{
		
	}
}
