/*
 * Builds the activity menu page. On open it adds top and bottom bar widgets and schedules a
 * request for all activity types. The success callback puts each known type's server image into a
 * fixed texture slot, stores the type id in that slot's name and hooks its click. It then loads
 * four fixed images into the remaining slots. A click reads the id back from the object's name,
 * stores it and opens the activity list page with it, unless no city has been chosen yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityMainPage : YXPage {
	public List<UITexture> listTexture;

	private List<ActivityType> listRows; 

	public ActivityMainPage()
		: base() {
	}

	public override bool PreOpen(Dictionary<string, object> data = null) {
		this.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("活动");
		this.AddTopBarChild("TopBtnMenu");
		this.AddBottomBarChild("BottomMenuBar").GetComponent<BottomMenuBar>().select(BottomMenuBar.MenuBarItem.Activity);
	
		// Invoke calls DoPost by name 0.1 seconds later, so the request is sent only after this
		// PreOpen has returned.
		Invoke("DoPost", 0.1f);
		
		return base.PreOpen(data); 	
	}

	/// <summary>
	/// Fills slots 1, 4, 5 and 7 with fixed images, while slots 0, 2, 3 and 6 take server rows, so
	/// listTexture needs at least eight entries.
	/// </summary>
	private void DoGetTexture(){
		this.StartCoroutine(DownLoadPic.GetImg("activityType/a1.png", listTexture[1]));
		this.StartCoroutine(DownLoadPic.GetImg("activityType/a2.png", listTexture[4]));
		this.StartCoroutine(DownLoadPic.GetImg("activityType/a3.png", listTexture[5]));
		this.StartCoroutine(DownLoadPic.GetImg("activityType/a4.png", listTexture[7]));
	}
	
	private void DoPost() {
		Http.Post<ActivityTypeModel>(string.Empty, "activityType/all.do", null, new Http.HttpRequestSuccCallback<ActivityTypeModel>(ActTypeSuccCallback), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), true);
	}
	
	private void ActTypeSuccCallback(ActivityTypeModel result) {
		listRows = result.rows;

		// Only ids 1, 4, 3 and 5 are placed, in slots 0, 2, 3 and 6, and any other id is skipped.
		// For example, a row with id 4 loads into listTexture[2], which is then renamed "4".
		for(int i = 0; i < result.rows.Count; i ++){
			if(result.rows[i].id == 1){
				this.StartCoroutine(DownLoadPic.GetImg(result.rows[i].img, listTexture[0]));
				listTexture[0].name = result.rows[i].id.ToString();
				UIEventListener.Get(listTexture[0].gameObject).onClick = TextureClick;	
			}
			else if(result.rows[i].id == 4){
				this.StartCoroutine(DownLoadPic.GetImg(result.rows[i].img, listTexture[2]));
				listTexture[2].name = result.rows[i].id.ToString();
				UIEventListener.Get(listTexture[2].gameObject).onClick = TextureClick;	
			}
			else if(result.rows[i].id == 3){
				this.StartCoroutine(DownLoadPic.GetImg(result.rows[i].img, listTexture[3]));
				listTexture[3].name = result.rows[i].id.ToString();
				UIEventListener.Get(listTexture[3].gameObject).onClick = TextureClick;	
			}
			else if(result.rows[i].id == 5) {
				this.StartCoroutine(DownLoadPic.GetImg(result.rows[i].img, listTexture[6]));
				listTexture[6].name = result.rows[i].id.ToString();
				UIEventListener.Get(listTexture[6].gameObject).onClick = TextureClick;	
			}
		}

		DoGetTexture();
	}

	private void TextureClick(GameObject go){
		if(UserAccountInformation.cityId == null){
			YXFrame.Instanse().ShowMsgBox("请选择城市");
			YXFrame.Instanse().ToPage("Home/SearchCity");
			return;
		}

		// The slot name was set to the row id in ActTypeSuccCallback. int.Parse throws if the name
		// is not numeric.
		UserAccountInformation.tempActType = int.Parse(go.name);

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("actType", UserAccountInformation.tempActType);

		YXFrame.Instanse().ToPage("ActivityListPage", dic);
	}
}
