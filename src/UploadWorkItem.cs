/*
 * Represents one work slot on an upload form and walks it through its states. The states are empty
 * slot, text entry, waiting for confirmation, uploading, and uploaded. UploadWorkItemData holds
 * both the local file paths (filePath, smallFilePath) and the server paths (path, pathS), plus the
 * type, title, text and server workId. UploadSuccess copies the server-side values from
 * FileUploadController's current item into this slot. The thumbnail prefers the downloaded small
 * image at pathS and falls back to a local file; each result is cached until ResetData. Clicking
 * the preview opens text, image or video content by type, using the native viewer for local files
 * and a web page for server copies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Carries one work between this widget and FileUploadController; workId stays 0 until an upload
/// succeeds.
/// </summary>
public class UploadWorkItemData
{
	public long workId;
	public string filePath;
	public string smallFilePath;
	public string title;
	public string textContent;
	public ActivityProductionType type;
	public string path;
	public string pathS;
	public UploadWorkItemData()
	{
		
	}
}
public class UploadWorkItem : MonoBehaviour {
	/// <summary>
	/// Starts non-null; the Init methods may replace it with the caller's object.
	/// </summary>
	public UploadWorkItemData data = new UploadWorkItemData();

	public GameObject uploadBtn;
	public GameObject deleteBtn;
	
	public UIInput title;  
	public UITexture previewTexture;
	public UILabel sliderLabel;
	public GameObject uploadText;
	public UIInput content;
	public UILabel hideLabel;
	public UIScrollView sc;
	public UIInput texttitle;

	private Texture localImgTexture;
	private Texture smallTexture;

	/// <summary>
	/// Each child BoxCollider, inactive ones included, is tied to the current page's body scroll
	/// view so that dragging on the item scrolls the page. A UIDragScrollView is added only when
	/// one is missing, but a YXBodyScrollViewDrag is added on every collider. The preview then gets
	/// a placeholder texture for the work type.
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
		UIEventListener.Get(this.previewTexture.gameObject).onClick = PreviewWork;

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
	/// Clears the inputs and both cached textures, so the next LoadTexture fetches images for the
	/// new data instead of reusing the old ones.
	/// </summary>
	public void ResetData()
	{
		this.title.value = string.Empty;
		this.texttitle.value = string.Empty;
		this.content.value = string.Empty;
		this.hideLabel.text = string.Empty;
		this.localImgTexture = null;
		this.smallTexture = null;
	}

	/// <summary>
	/// Toggles the delete button's visibility on each call.
	/// </summary>
	private void ShowDeleteBtn(GameObject go)
	{
		if(deleteBtn.activeSelf)
		{
			deleteBtn.SetActive(false);
		}else
		{
			deleteBtn.SetActive(true);
		}
	}

	/// <summary>
	/// Shows a finished work that cannot be edited. The upload and delete controls are hidden, the
	/// title collider is turned off, and the status text reads complete.
	/// </summary>
	public void InitUploadedWork(UploadWorkItemData param)
	{
		this.previewTexture.gameObject.SetActive(true);

		this.uploadBtn.SetActive(false);
		this.deleteBtn.SetActive(false);
		this.uploadText.SetActive(false);

		if(data == null)
		{
			data = param;
		}else
		{
			// This is a reference comparison, so only a different data object clears the inputs
			// and cached textures.
			if(data != param)
			{
				ResetData();
				data = param;
			}
		}
		// An empty or null title leaves the value unset and shows a placeholder through
		// defaultText.
		if(data.title!=null && !data.title.Equals(string.Empty))
		{
			this.title.value = param.title;
		}else
		{
			this.title.defaultText = "无标题";
		}

		this.title.GetComponent<BoxCollider>().enabled =false;

		this.sliderLabel.text = string.Format("上传完成");

		// Video and text use fixed placeholders; every other type loads a real thumbnail.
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
	/// Same setup as InitUploadedWork, except that sliderLabel is left alone so the upload progress
	/// text is not overwritten.
	/// </summary>
	public void InitUploadingWork(UploadWorkItemData param)
	{
		this.previewTexture.gameObject.SetActive(true);

		this.uploadBtn.SetActive(false);
		this.deleteBtn.SetActive(false);
		this.uploadText.SetActive(false);

		if(data == null)
		{
			data = param;
		}else
		{
			if(data != param)
			{
				ResetData();
				data = param;
			}
		}
		if(data.title!=null && !data.title.Equals(string.Empty))
		{
			this.title.value = param.title;
		}else
		{
			this.title.defaultText = "无标题";
		}

		this.title.GetComponent<BoxCollider>().enabled =false;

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
	/// Resets the slot to an empty "add work" button. This clears paths and text on the existing
	/// data object, but type, workId, path and pathS are kept.
	/// </summary>
	public void InitNewUploadWork()
	{
		this.previewTexture.mainTexture = null;
		this.previewTexture.gameObject.SetActive(false);
		this.uploadBtn.SetActive(true);
		this.deleteBtn.SetActive(false);
		this.uploadText.SetActive(false);

		this.deleteBtn.transform.localPosition = new Vector3(-200,-10,0);
		this.data.filePath = string.Empty;
		this.data.smallFilePath = string.Empty;
		this.data.title = string.Empty;
		this.data.textContent = string.Empty;
		this.title.value = string.Empty;
	}

	/// <summary>
	/// Called once a file has been chosen. The delete button and preview are shown, the thumbnail
	/// is loaded, and the title becomes editable with a prompt.
	/// </summary>
	public void WaitForUpload()
	{
		Debug.Log("------data---------" + data);
		Debug.Log("-------type---------" + data.type);
		Debug.Log("WaitForUpload---------");
		Debug.Log("deleteBtn---------" + this.deleteBtn); 
		this.deleteBtn.SetActive(true);
		Debug.Log("previewTexture---------" + this.previewTexture);
		this.previewTexture.gameObject.SetActive(true);
		Debug.Log("uploadText---------" + this.uploadText);
		this.uploadText.SetActive(false);
		Debug.Log("uploadBtn---------" + this.uploadBtn);
		this.uploadBtn.SetActive(false);
		Debug.Log("deleteBtn---------" + this.deleteBtn); 

		Debug.Log("data---------" + data);
		Debug.Log("type---------" + data.type);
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

		this.title.value = string.Empty;
		this.title.defaultText =  string.Format("请输入标题，最多50字符");
		this.title.GetComponent<BoxCollider>().enabled =true;
		this.sliderLabel.text = string.Format("点击确定上传...");
	}

	/// <summary>
	/// Copies the text-entry title and content into data before upload, and mirrors the title into
	/// the main title input.
	/// </summary>
	public void StartUploadText()
	{
		this.deleteBtn.SetActive(false);
		this.previewTexture.gameObject.SetActive(true);;
		this.uploadText.SetActive(false);
		this.uploadBtn.SetActive(false);

		data.title = this.texttitle.value;
		data.textContent = this.content.value;

		this.title.value = this.data.title;
		this.sliderLabel.text = string.Format("正在上传...");
	}

	/// <summary>
	/// Switches to the text-entry panel and moves the delete button to a different spot than
	/// InitNewUploadWork uses.
	/// </summary>
	public void ShowUplaodText()
	{
		this.previewTexture.gameObject.SetActive(false);;
		this.uploadText.SetActive(true);
		this.uploadBtn.SetActive(true);
		this.deleteBtn.SetActive(true);

		this.deleteBtn.transform.localPosition = new Vector3(318,-200,0);

	}

	/// <summary>
	/// Reads FileUploadController's current item, so it must run while that item is this slot's
	/// upload. workId is always copied; path and pathS are copied only when non-empty, so earlier
	/// values survive.
	/// </summary>
	public void UploadSuccess()
	{
		
		this.title.GetComponent<BoxCollider>().enabled =false;
		this.gameObject.GetComponent<BoxCollider>().enabled = false;
		this.sliderLabel.gameObject.SetActive(true);
		this.sliderLabel.text = string.Format("上传完成");
		data.workId = FileUploadController.Instanse().currWorkItemData.workId;
		if(FileUploadController.Instanse().currWorkItemData.path!=null && !FileUploadController.Instanse().currWorkItemData.path.Equals(string.Empty))
		{
			data.path = FileUploadController.Instanse().currWorkItemData.path;
		}
		if(FileUploadController.Instanse().currWorkItemData.pathS!=null && !FileUploadController.Instanse().currWorkItemData.pathS.Equals(string.Empty))
		{
			data.pathS = FileUploadController.Instanse().currWorkItemData.pathS;
		}
	}


	/// <summary>
	/// A non-empty pathS is downloaded once and cached in smallTexture. Otherwise a non-empty
	/// filePath starts the local loader, and with neither set nothing changes.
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
			Debug.Log("小图作为缩略图");
			if(smallTexture==null)
			{
				StartCoroutine(DownLoadPic.GetImg(data.pathS,(t=>
				{
					smallTexture = t;
					previewTexture.mainTexture = smallTexture;
				})));	
			}else
			{
				previewTexture.mainTexture = smallTexture;
			}

		}
	}
		
	private IEnumerator loadLocalTexture()
	{
		Debug.Log("本地图片作为缩略图");
		if(localImgTexture == null)
		{
			string localPath = "file://" + data.smallFilePath;
			WWW wwwloc = new WWW(localPath);
			while(!wwwloc.isDone)
			{
				yield return null;
			}
			if(wwwloc.texture != null)
			{
				localImgTexture = wwwloc.texture;
				Debug.Log("localImgTexture.w---"+ localImgTexture.width);
				Debug.Log("localImgTexture.h---"+ localImgTexture.height);
				previewTexture.mainTexture = localImgTexture;
			}
		}else
		{
			previewTexture.mainTexture = localImgTexture;
		}
	}

	/// <summary>
	/// Each type check is independent, and at most one of them matches a given type.
	/// </summary>
	private void PreviewWork (GameObject go)
	{
		if(data.type == ActivityProductionType.Text)
		{
			Debug.Log("data.textContent=" + data.textContent);
			playTextContent();;
		}

		if(data.type == ActivityProductionType.Image)
		{
			Debug.Log("data.filePath=" + data.filePath);
			P.LogGreen("data.paths=" + data.pathS);
			playImg();
		}

		if(data.type == ActivityProductionType.Video)
		{
			Debug.Log("data.filePath=" + data.filePath);

			playVideo();	
		}


	}




	/// <summary>
	/// Text can only be opened once the server has given it a workId; until then the click does
	/// nothing.
	/// </summary>
	private void playTextContent()
	{
		if(data.workId != 0)
		{
			var option = new Dictionary<string,object>();
			option.Add("url","http://"+ Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id="+ this.data.workId);
			option.Add("title",data.title);
			YXFrame.Instanse().ToPage("WebPage",option,true,true);

			Debug.Log("url:-----" + "http://"+ Http.Instance().hostAndwp + "PlayerPhaseWork/openText.do?id="+ this.data.workId);
		}
	}

	/// <summary>
	/// Without a local file, the server path is shown in the big-picture viewer; otherwise the
	/// Android native image viewer is called with the local path.
	/// </summary>
	private void playImg()
	{
		if(data.filePath == null || data.filePath.Equals(string.Empty))
		{
			ObletroTool.ShowBigPicture().SetImgPath(data.path);
		}else
		{
			UIRootInit.rootInstance.CallAndroidFunction("playNativeImg", data.filePath);
		}
	}

	/// <summary>
	/// Without a local file, the server copy plays in a WebPage through play.do; otherwise the
	/// Android native player gets the local path.
	/// </summary>
	private void playVideo()
	{
		if(data.filePath == null || data.filePath.Equals(string.Empty))
		{
			var option = new Dictionary<string,object>();
			option.Add("title",data.title);
			option.Add("url","http://"+ Http.Instance().hostAndwp + "play.do?path=" + data.path);
			YXFrame.Instanse().ToPage("WebPage",option,true,true);

		}else
		{	
			UIRootInit.rootInstance.CallAndroidFunction("playNativeMovie", data.filePath);
		}
	}

	void Update()
	{
		// Each frame, the text is copied into hideLabel, whose height is at least 500. The content
		// collider is sized to that label and centred on it. For example, height 600 at y -20
		// gives a centre y of -320.
		if(data.type == ActivityProductionType.Text)
		{
			this.hideLabel.text = this.content.value;
			if(content.label.height<500)
			{
				hideLabel.height = 500;
			}else
			{
				hideLabel.height = content.label.height;
			}
			content.GetComponent<BoxCollider>().size = new Vector3(hideLabel.width,hideLabel.height,0);
			content.GetComponent<BoxCollider>().center = new Vector3(0,-hideLabel.height/2+hideLabel.transform.localPosition.y, 0);
		}

		// While nothing has been uploaded and the controller is compressing, the status text is
		// rewritten every frame.
		if(data.workId==0 && FileUploadController.Instanse().state == uploadWorkState.compress)
		{
			this.sliderLabel.text = string.Format("正在压缩图片...");
		}
	}
}
