/*
 * Shows paged search results in a scrolling list. OnOpen reads the search type and keyword from
 * the page data, builds the top and bottom bars, configures the list and requests page 1 after a
 * short delay. SearchSuccCallback appends each returned page to the list. UIListRefresh is called
 * back by the list to fetch the next page. isRequest is true while a request is in flight, and
 * currentPage with dataTotalCount decides when paging ends. ReSetCurrmentSearchType replaces the
 * filters and clears the list but does not send a request.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchResult : YXPage {
	/// <summary>
	/// Page size sent with every request and passed to the list; isEnd also uses it.
	/// </summary>
	const int searchRows = 50;
	const int searchResultOneItemHeight = 183;
	const int searchResultOneItemDistance = 9;
	const int defaultGameObjectCount = 16;
	private SearchTopBar2 topSearchScript;
	public GameObject listContainer;
	public GameObject searchOrgPrefab;
	public GameObject searchKechenPrefab;
	public GameObject searchShitingPrefab;
	public GameObject searchTehuiKechenPrefab;
	public GameObject lowEmptyGameObject;
	private SearchResultUIList listScript;
	private bool isRequest;
	private SearchTypeEnum currmentSearchType;
	private int? currmentSearchAge;
	private int? currmentSearchSubjectId;
	private string currmentSearchKeyword;
	private int? currmentPrice;
	private int? currmentForm;
	private string currmentOrder;
	private int? currmentDist;
	private int currentPage = 1;
	/// <summary>
	/// Stays 0 until a successful response arrives, and isEnd treats 0 as "total unknown".
	/// </summary>
	private int? dataTotalCount = 0;
	/// <summary>
	/// Stays 0 unless the opening data contains "ToPage", and only then does the back button use
	/// it.
	/// </summary>
	private int backToPage;
	private List<string> listForUpdate;
	
	/// <summary>
	/// Starts a new search from page 1 and clears the shown items; the caller must send the new
	/// request.
	/// </summary>
	public void ReSetCurrmentSearchType (SearchTypeEnum type, int? age, int? subjectId, string keyWord, 
	                                     int? price, int? form, string order, int? dist = null)
	{
		currentPage = 1;
		currmentSearchType = type;
		currmentSearchAge = age;
		currmentSearchSubjectId = subjectId;
		currmentSearchKeyword = keyWord;
		currmentPrice = price; 
		currmentForm = form;
		currmentOrder = order;
		currmentDist = dist;
		dataTotalCount = 0;
		ObletroTool.ClearChildren(listContainer);
	}
	
	/// <summary>
	/// Does nothing until OnOpen has created the top bar. Any type other than org or kechen selects
	/// the Activity tab.
	/// </summary>
	private void SelectTopSearch () {
		if (topSearchScript == null) {
			return;        
		}
		if (currmentSearchType == SearchTypeEnum.org) {
			topSearchScript.Select(SearchTopBar2.MenuInfo.Org);
		} else if (currmentSearchType == SearchTypeEnum.kechen) {
			topSearchScript.Select(SearchTopBar2.MenuInfo.Course);
		} else {
			topSearchScript.Select(SearchTopBar2.MenuInfo.Activity);
		}
	}

	/// <summary>
	/// Without a "type" entry the page opens on org results. Age starts at -1, but a keyword search
	/// sends a null age instead.
	/// </summary>
	public override void OnOpen (Dictionary<string, object> data = null) {	
		if (data == null || !data.ContainsKey("type")) {
			currmentSearchType = SearchTypeEnum.org;			
		} else {
			currmentSearchType = (SearchTypeEnum)(int)data["type"];			
		}
		currentPage = 1;
		currmentSearchAge = (int?)-1;
		string searchKeyword = null;
		if (data != null && data.ContainsKey("KeyWord")) {
			searchKeyword = (string)data["KeyWord"];
			currmentSearchAge = null;
		}
		currmentSearchKeyword = searchKeyword;

		AddTopBarChild ("TopBtnCity").GetComponent<TopBtnCity>().SetCity(UserAccountInformation.currentCityName);
		GameObject back = AddTopBarChild("TopBtnBack");

		// The back button goes to the given page only when "ToPage" was passed, and keeps its own
		// behaviour otherwise.
		if (data != null && data.ContainsKey ("ToPage")) {
			backToPage = (int)data ["ToPage"];
			back.GetComponentInChildren<TopBtnBack>().OnBtnClik = OnBtnBack;
		}


		TopInputSearch topSearch = AddTopBarChild ("TopInputSearch").GetComponent<TopInputSearch>();
		topSearch.SetSearchCallback(this, SearchSuccCallback);		
		AddBottomBarChild ("BottomMenuBar").GetComponent<BottomMenuBar>().select(BottomMenuBar.MenuBarItem.Home);
		
		topSearchScript = AddTopBarChild("SearchTopBar2.0").GetComponent<SearchTopBar2>();
		SelectTopSearch();
		topSearchScript.SetSearchCallback(this, SearchSuccCallback);
		
		listScript = listContainer.GetComponent<SearchResultUIList>();
		listScript.Init(this, searchResultOneItemHeight, searchResultOneItemDistance);
		listScript.SetListTopHight(18);
		listScript.SetPrefab(GetValidPrefab(), 1, searchRows, true, defaultGameObjectCount);
		// The first request is delayed 0.3 s and goes through OpenPageRequest, which uses the
		// stored keyword.
		Invoke("OpenPageRequest", 0.3F);
	}
	
	void OnBtnBack( GameObject go){

		YXFrame.Instanse().BackToPage(backToPage);
	}

	
	//请求失败或出错的回调
	private void SearchFailOrErrorCallback (string message) {
		ObletroTool.UIListPageHideLoading(gameObject);
		isRequest = false;
		// A failed later page rolls back the increment made in UIListRefresh, so the next scroll
		// asks for the same page again.
		if (currentPage > 1) {
			currentPage--;
			return;
		}
		dataTotalCount = 0;
		
		ObletroTool.ClearChildren(listContainer);
	}
	/// <summary>
	/// The in-flight flag is cleared before the result is checked, so a rejected result (result !=
	/// 1 or no rows) still allows later requests.
	/// </summary>
	private void SearchSuccCallback(SearchRequestModel result) {
		if (this.willBeClose) {
			return;
		}
		try{
			ObletroTool.UIListPageHideLoading(gameObject);
			isRequest = false;			
			
			if (result.result != 1 || result.rows == null) {
				return;
			}
			// The prefab is reset on page 1 because ReSetCurrmentSearchType may have changed the
			// search type.
			if (currentPage == 1) {
				listScript.SetPrefab(GetValidPrefab(), 1, searchRows, true, defaultGameObjectCount);						
			}
			
			dataTotalCount = result.total;
			
			List<UIListItemDataStruct> uilistDataList = new List<UIListItemDataStruct>();
			for (int i = 0; i < result.rows.Count; i++) {
				UIListItemDataStruct uilistData;
				uilistData = new UIListItemDataStruct();
				uilistData.data = result.rows[i];
				uilistData.img = result.rows[i].img;
				uilistDataList.Add(uilistData);
			}
			// The last argument is true only for page 1.
			listScript.AddData(uilistDataList, (int)dataTotalCount, currentPage==1);
			
			YXFrame.Instanse().Invoke("HideLoading", 0.05f);
		}catch(MissingReferenceException e) {
			Debug.LogWarning(e.Message); 
		}
	}
	
	/// <summary>
	/// Any type other than org, kechen or tehuikechen is sent as "act".
	/// </summary>
	private string GetStringSearchType(SearchTypeEnum type) {
		if (type == SearchTypeEnum.org) {
			return "org";	
		} else if (type == SearchTypeEnum.kechen) {
			return "cou0";
		} else if (type == SearchTypeEnum.tehuikechen) {
			return "cou1";
		}
		return "act";
	}
	
	private void OpenPageRequest () {
		RequestDefaultSearchInterface(currmentSearchKeyword);
	}
	
	private void RequestDefaultSearchInterface (string keyWord = null) {
		string stringSearchType = GetStringSearchType(currmentSearchType);
		if (stringSearchType != null) {
			isRequest = true;
			ObletroTool.Search(SearchSuccCallback, SearchFailOrErrorCallback, 
		               SearchFailOrErrorCallback, currmentSearchAge , stringSearchType, currmentSearchSubjectId, 
		               currmentDist, keyWord, currmentPrice, currmentForm, currmentOrder, 
		               currentPage, searchRows, true, this);
		}
	}
	
	/// <summary>
	/// Uses the same type order as GetStringSearchType, and falls back to the shiting prefab.
	/// </summary>
	private GameObject GetValidPrefab() {
		if (currmentSearchType == SearchTypeEnum.org) {
			return searchOrgPrefab; 
		} else if (currmentSearchType == SearchTypeEnum.kechen) {
			return searchKechenPrefab;
		} else if (currmentSearchType == SearchTypeEnum.tehuikechen) {
			return searchTehuiKechenPrefab;
		}
		return searchShitingPrefab;
	}
	
	/// <summary>
	/// None means the list wants more rows. The page number rises before the request, and the
	/// failure callback lowers it again. Any other state only shows the "all loaded" indicator.
	/// </summary>
	public override void UIListRefresh (LoadingStateEnum loadingState = LoadingStateEnum.None) {
		if (loadingState == LoadingStateEnum.None) {
			if (this.isEnd ()) {
				return;
			}
			if (!isRequest) {
				currentPage++;
				isRequest = true;
				ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.Loading, 70);
				ObletroTool.Search(SearchSuccCallback, SearchFailOrErrorCallback, 
		               SearchFailOrErrorCallback, currmentSearchAge , GetStringSearchType(currmentSearchType), currmentSearchSubjectId, 
		               currmentDist, currmentSearchKeyword, currmentPrice, currmentForm, currmentOrder, 
		               currentPage, searchRows, true);
			}
		} else {
			ObletroTool.UIListPageShowLoading(gameObject, LoadingStateEnum.LoadAll, 70);
		}
	}
	
	public override void UIListCurrmentLowPosition (Vector3 p) {
		try{
			lowEmptyGameObject.transform.localPosition = p;
		}catch(MissingReferenceException e) {
			Debug.LogWarning(e.Message); 
		}
	}
	
	public override bool isEnd () {
		bool isEnd;
		// Example with 120 results: page 2 gives 100 < 120, so paging continues; page 3 gives 150
		// >= 120, so it ends. A total of 0 never ends paging.
		isEnd = dataTotalCount != null && currentPage * searchRows >= dataTotalCount && dataTotalCount > 0;
		return isEnd;
	}	
	
	/// <summary>
	/// A null list leaves the previously stored list in place.
	/// </summary>
	public override void UpdateInterface (List<string> list) {
		if (list != null) {
			listForUpdate = list;	
		}
	}
	
	/// <summary>
	/// Returns the last non-null list given to UpdateInterface, or null if there was none.
	/// </summary>
	public override List<string> BeforeClose () {
		if (listForUpdate != null) {
			return listForUpdate;	
		}
		return null;
	}
}
