/*
 * Extends UIList for search-style pages. The result type set by the owning page decides how an
 * empty result is drawn and which model type each item's data is cast to. It also measures how
 * many rows fit on screen, allowing for a header strip of listTopHeight, and asks for more data
 * once few loaded rows remain below the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchResultUIList : UIList {	
	
	public enum ResultType_Enum {
		SearchResultPage,
		MyOrg,
		MyKechen,
		MyTehuiKechen,
		MyMianfeitiyan,
	}
	
	private int listTopHeight;
	/// <summary>
	/// Defaults to SearchResultPage, the first enum member.
	/// </summary>
	private ResultType_Enum resultType;
	
	public SearchResultUIList() {
	}
	
	protected override void SetEmptyResultUI () {
		if (searchResultEmptyUi == null) {
			return;	
		}
		if (resultType == ResultType_Enum.SearchResultPage) {
			GameObject obj = NGUITools.AddChild(gameObject, searchResultEmptyUi);		
			obj.transform.localPosition = new Vector3(0, 90, 0);
			UISprite sprite = obj.GetComponent<UISprite>();
			YXPageInfo pageinfoS = pageScript.gameObject.GetComponent<YXPageInfo>();
			// The empty placeholder fills the area between the top and bottom bars, minus the
			// header strip.
			sprite.height = (int)(FrameConst.screenHeight - pageinfoS.topbarHeight - pageinfoS.bottombarHeight - listTopHeight);
		} else {
			//myorg调用出发的空白结果
			GameObject obj = NGUITools.AddChild(gameObject, searchResultEmptyUi);		
			// Sits half its height plus 30 below the list origin. Its child "Btn" opens a search
			// for the matching type.
			obj.transform.localPosition = new Vector3(0, -obj.GetComponent<UIWidget>().height/2 - 30);
			UIEventListener.Get(obj.transform.FindChild("Btn").gameObject).onClick = MyPage_EmptyResultBtnClick;
		}
	}
	
	
	/// <summary>
	/// Without a chosen city it opens the city picker and shows a prompt. Otherwise it opens the
	/// result page with the type one lower than resultType.
	/// </summary>
	private void MyPage_EmptyResultBtnClick (GameObject btn) {
		long? currCityId = UserAccountInformation.cityId;
		if (currCityId == null) {
			Dictionary<string, object> dicCity = new Dictionary<string, object>();
			dicCity.Add("ToPage", 2);		  //(SearchCity page)->(Search page)
			YXFrame.Instanse().ToPage("Home/SearchCity",dicCity);
			YXFrame.Instanse().ShowMsgBox("请选择城市");	
		} else {
			Dictionary<string, object> data = new Dictionary<string, object>();
			P.LogGreen("type:" + (ResultType_Enum)(resultType - 1));
			data.Add("type", (SearchTypeEnum)resultType - 1);		
			YXFrame.Instanse().ToPage("Home/SearchResultPage",data);
		}
	}
	
	
	protected override int GetScreenCanShowRowCount () {
		YXPageInfo pageinfoS = pageScript.gameObject.GetComponent<YXPageInfo>();
		float listTopFix = panel.transform.localPosition.y;
		float screenCanShowHeight = FrameConst.screenHeight - pageinfoS.topbarHeight - pageinfoS.bottombarHeight;
		// While the panel has scrolled less than listTopHeight from its start, the part of the
		// header still visible reduces the usable height.
		if (listTopFix - panelStartY < listTopHeight) {
			screenCanShowHeight = FrameConst.screenHeight - pageinfoS.topbarHeight - pageinfoS.bottombarHeight - listTopHeight + (listTopFix - panelStartY);
		} 
		int count = (int)screenCanShowHeight / (oneItemHeight + oneItemVDistance);
		// A leftover of more than 15 px counts as one more row. For example, 1000 px with 183 + 9
		// px rows gives 5 rows plus 40 px, so the result is 6.
		if (Mathf.Abs(screenCanShowHeight - count * (oneItemHeight + oneItemVDistance)) > 15.0F) {
			count++;
		}
		return count;
	}
	
	protected override bool PreRefreshCondition (int screenShowStartIndex) {
		// True when fewer than half a page of loaded items lie beyond the first visible row. For
		// example, with searchRows 50 and 50 items in one column, start row 25 leaves 24, which
		// triggers a refresh.
		return requestDatas.Count - 1 - screenShowStartIndex * lineItemCount < searchRows / 2;	
	}
	
	public void SetResultType (ResultType_Enum type) {
		this.resultType = type;
	}
	
	public void SetListTopHight (int height) {
		listTopHeight = height;
	}
	
	/// <summary>
	/// The data must match the model for resultType, or the cast throws. An unlisted type leaves
	/// the item uninitialised.
	/// </summary>
	protected override void InitItemData (GameObject itemFrefab, object data) {
	    switch(resultType){
			case ResultType_Enum.SearchResultPage:{
				itemFrefab.GetComponent<SearchItemDataScript>().InitData((SearchRequestModel.SearchOneData)data);
				break;
			}
			case ResultType_Enum.MyOrg:{
				itemFrefab.GetComponent<SearchItemDataScript>().InitMyOrgData((OrgModel.Org)data);
				break;
			}
			case ResultType_Enum.MyKechen:{
				itemFrefab.GetComponent<SearchItemDataScript>().InitMyKechenData((KechenModel.Kechen)data);					
				break;
			}				
			case ResultType_Enum.MyTehuiKechen:{
				itemFrefab.GetComponent<SearchItemDataScript>().InitMyTehuiKechenData((KechenModel.Kechen)data);					
				break;
			}	
			case ResultType_Enum.MyMianfeitiyan:{
				itemFrefab.GetComponent<SearchItemDataScript>().InitMyMianfeitiyanData((MianfeitiyanModel.Mianfeitiyan)data);
				break;
			}
			default:{
				break;
			}
		}
	}
}
