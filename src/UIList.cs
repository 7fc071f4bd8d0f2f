/*
 * Shows a vertically scrolling grid of data items on top of NGUI, binding rows of item prefabs to
 * a growing list of requested data and recycling those rows as the panel scrolls. A page script
 * calls Init and SetPrefab, then AddData. The first page rebuilds the rows and resets the scroll
 * view, and later pages append data and widen the WrapC range. Panel movement runs through
 * PanelMove, which picks the visible start row, asks the page to load more or report all loaded,
 * and lets WrapC rebind rows through UpdateResultItem. A dictionary from data index to flat item
 * index, together with a texture cache keyed by data index, holds which item shows which data, and
 * deletions shift both of them down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Subclasses override the virtual hooks to fill item prefabs, special first-row items and the
/// empty-result UI.
/// </summary>
public class UIList : MonoBehaviour {
	public GameObject searchResultEmptyUi;
	public Texture mDefaultTexture = null;
	public string scrollViewName;

	/// <summary>
	/// The position in this list is the data index used as the key of the binding dictionary and of
	/// pics.
	/// </summary>
	protected List<UIListItemDataStruct> requestDatas=new List<UIListItemDataStruct>();//请求来的数据
	/// <summary>
	/// Can exceed requestDatas.Count when the page reports more results than have arrived, and
	/// PanelMove compares the two to decide whether another page exists.
	/// </summary>
	private int dataTotalCount = 0;//列表总数

	/// <summary>
	/// Divisor in all row and column math; SetPrefab sets it and it must not be zero.
	/// </summary>
	protected int lineItemCount = 1;//每行有多少个item
	/// <summary>
	/// Stays null unless the first page needed at least the default row count, so short lists keep
	/// every row fixed and are not recycled.
	/// </summary>
	private WrapC listWrapScript;
	protected int oneItemHeight;
	protected int oneItemVDistance;
	/// <summary>
	/// PanelMove asks for the next page only when dataTotalCount is above this value.
	/// </summary>
	protected int searchRows;
	
	private UIScrollView scrollView;
	private UIScrollBar sBar;
	protected UIPanel panel;
	/// <summary>
	/// First visible row, recomputed on each qualifying panel move and used by
	/// AllPrefabItemsExtralUI and FreePartOfMemoryTexture.
	/// </summary>
	private int showStartIndex=0;
	
	/// <summary>
	/// Panel y captured once in InitScrollViewParam; scroll offsets are measured from it, and
	/// first-page loads move the panel back to it.
	/// </summary>
	protected float panelStartY = 0;
	private float lastPanelY = 0;
	
	private Vector2 panelOffset;
	
	private bool haveImg = false;

	protected YXPage pageScript;

	/// <summary>
	/// Each entry is one row container whose first lineItemCount children are the column items.
	/// </summary>
	private List<GameObject> allItems=new List<GameObject>();//创建的所有游戏对象
	
	//key：数据index；value：gameObject的index
	private Dictionary<int, int> currmentValid_Dic_DataIndex_GameObjectIndex = new Dictionary<int, int>();

	/// <summary>
	/// A null value means a download for that data index has started but not finished, which stops
	/// a second download being started.
	/// </summary>
	protected Dictionary<int,Texture> pics= new Dictionary<int,Texture>() ;
	
	private GameObject preFabContainer=null;

	//如果第一行特殊排，那么特殊项的游戏对象自动复制在第二行？
	protected List<GameObject> firstLineSpecialChildren;

	private bool listActionFinished = false; //列表是否已经调整完毕

	//第一行要排除需要特殊排列的物体数量
	private List<GameObject> firstLineNeedSpecialObjects;

	private int realRowLine = 0; // 真实行数（已经创建出来的item的行数）

	/// <summary>
	/// Upper bound on row containers created for a first page.
	/// </summary>
	private int mDefaultGameobjectLineCount = 0;

	/// <summary>
	/// -1 means no action; otherwise PanelMove reapplies this action to the visible items after
	/// every move.
	/// </summary>
	private int extraUIAction = -1;//界面是否有额外处理
	
	protected virtual void SetEmptyResultUI(){}
	//屏幕中能显示的行数
	protected virtual int GetScreenCanShowRowCount(){
		// Requires a YXPageInfo on this GameObject. The height is cast to int before dividing, and
		// a leftover above 15 units counts as one more row: usable 1030 with pitch 180+20 gives 5
		// rows, remainder 30, so 6.
		YXPageInfo pageInfo = GetComponent<YXPageInfo> ();
		float screenUsingHeight = FrameConst.screenHeight - pageInfo.topbarHeight - pageInfo.bottombarHeight;
		int canShowRows = (int)screenUsingHeight/(oneItemHeight+oneItemVDistance);
		if(Mathf.Abs(screenUsingHeight - canShowRows * (oneItemHeight+oneItemVDistance))>15f)
			canShowRows++;
		return canShowRows;
	}
	//是否需要预刷新
	protected virtual bool PreRefreshCondition(int screenShowStartIndex){
		return false;
	}
	//界面中面板没有拉到底部的时候，预刷新优先状态
	protected virtual bool PreRefreshPriorityCondition(){
		return false;
	}
	
	/// <summary>
	/// 赋值界面预制体的数据
	/// </summary>
	/// <param name="itemFrefab"></param>
	/// <param name="data"></param>
	protected virtual void InitItemData(GameObject itemFrefab, System.Object data){}
	
	/// <summary>
	/// 显示主图片后，进一步进行预制体的处理
	/// </summary>
	/// <param name="itemObject"></param>
	/// <param name="itemData"></param>
	protected virtual void AfterShowMainTexture(GameObject itemObject, System.Object itemData){}
	
	/// <summary>
	/// 下载开始，还没赋值
	/// </summary>
	/// <param name="itemObject"></param>
	protected virtual void BeginUpdateItem(GameObject itemObject){}
	
	/// <summary>
	/// 界面需要额外处理
	/// </summary>
	/// <param name="data"></param>
	protected virtual void PrefabItemExtralUIAction(GameObject preFabItem, UIListItemDataStruct structData, int uiAction){}
	
	
	//特殊位置数据赋值，需要的话重写这个方法
	protected virtual void FirstLineSpecitalItemsSetParam(){
	}


	protected virtual UITexture ItemPrefabGetTexture(GameObject itemPrefab){
		return itemPrefab.GetComponentInChildren<UITexture>();
	}

	//设置默认图片，需要的话即使没有返回图片也要设置特殊图片
	protected virtual void SetDefaultTexture(GameObject itemPrefab, System.Object data){
		if(haveImg){
			UITexture itemTexture = ItemPrefabGetTexture(itemPrefab);
			if(itemTexture != null)
				itemTexture.mainTexture = mDefaultTexture;
		}
	}


	/// <summary>
	/// Ceiling of (n + special item count) / lineItemCount: with 4 per row and 1 special item, n=7
	/// gives 8/4 = 2 rows and n=8 gives 9/4 rounded up to 3.
	/// </summary>
	protected int GetMaxRowLines(int n){
		if(firstLineNeedSpecialObjects != null)
			n = n + firstLineNeedSpecialObjects.Count;
		int maxRow = n / lineItemCount;
		if(n % lineItemCount != 0)
			maxRow ++;
		return maxRow;
	}


	//获取数据index
	//可能参数类型不正确，抛异常ArgumentNullException
	public int GetDataIndex(System.Object itemData){
		for(int i=0; i<requestDatas.Count; i++){
			if(itemData.Equals(requestDatas[i].data)){
				return i;
			}
		}
		return -1;
	}
	
	public void SetListActionFinished(bool finish){
		listActionFinished = finish;
	}
	
	public bool GetListActionFinished(){
		return listActionFinished;
	}

	/// <summary>
	/// Runs its body only once, because later calls return at the null check. Assigning onClipMove
	/// replaces any handler already on the panel, and the recorded y and clip offset are what
	/// AddFirstPageData restores.
	/// </summary>
	private void InitScrollViewParam(){
		if(scrollView != null)
			return;
		if(scrollViewName==null || scrollViewName == String.Empty)
			scrollView = this.GetComponentInParent<UIScrollView>();
		else
			scrollView= GameObject.Find(scrollViewName).GetComponent<UIScrollView>();
		// 允许列表往上下外超出范围
		scrollView.dragEffect = UIScrollView.DragEffect.Momentum;

		// 获取表的滚动条组件
		YXPageRoot root = GetComponentInParent<YXPageRoot>();
		sBar = root.ScrollBar.GetComponent<UIScrollBar>();
		panel = scrollView.GetComponent<UIPanel>();
		
		panel.onClipMove = PanelMove;
		lastPanelY = panel.transform.localPosition.y;
		panelStartY = lastPanelY;
		panelOffset = panel.clipOffset;
	}
	
	
	/// <summary>
	/// Must run before AddData, since height plus vDistance is the row pitch used by every position
	/// and row calculation.
	/// </summary>
	public void Init(YXPage script,int height,int vDistance = 0){
		InitScrollViewParam();
		listActionFinished = false;
		pageScript = script;
		oneItemHeight= height;
		oneItemVDistance=vDistance;
	}

	// 传入预制体，每行个数，序列段搜索结果总行数，是否加载图片，创建的行数
	public void SetPrefab(GameObject prefabContainer,int prefabCount,int searchRows,bool haveImg,int createPrefabDefaultCount){
		preFabContainer=prefabContainer;
		lineItemCount=prefabCount;
		this.searchRows= searchRows;
		this.haveImg=haveImg;
		mDefaultGameobjectLineCount = createPrefabDefaultCount;
	}

	//创建gameObject的行数
	private int DefaultCreatePrefabRowCount(){
		return mDefaultGameobjectLineCount;
	}


	
	// 开始往list列表添加数据 增加总数
	public void AddData(List<UIListItemDataStruct> datas, bool isFirstPage = false){
		if(isFirstPage)
			dataTotalCount = datas.Count;
		else
			dataTotalCount += datas.Count;
		AddData(datas, dataTotalCount, isFirstPage);
	}

	// 包括特殊行
	public void AddData(List<UIListItemDataStruct> datas, List<GameObject> specialItems, bool isFirstPage = false){
		if (isFirstPage && specialItems != null && specialItems.Count<lineItemCount) {
			dataTotalCount = datas.Count;
			AddFirstPageData(datas, specialItems);
		} else {
			AddData(datas, isFirstPage);
		}
		listActionFinished = true;
	}
	
	// 传数据，显示第多少条数据
	public void AddData(List<UIListItemDataStruct> datas, int totalCount, bool isFirstPage = false){
		dataTotalCount = totalCount;
		
		//如果是第一页数据，则重新整理
		if(isFirstPage)
			AddFirstPageData(datas);
		else
			AddNotfirstpageData(datas);

		listActionFinished = true;
	}

	// 删除一条数据
	public void DeleteData(int dataIndex){
		if(dataIndex<0 || dataIndex>=requestDatas.Count)
			return;
		if(!currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(dataIndex))
			return;
		GameObject emptyGo = null;//需要隐藏的Go
		int emptyGoIndex = -1;
		// The item bound to the last data index must be captured before RemoveAt, because
		// afterwards that index no longer exists and the item has no data left to show.
		if (currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(requestDatas.Count - 1)) {
			emptyGoIndex = currmentValid_Dic_DataIndex_GameObjectIndex [requestDatas.Count - 1];
			emptyGo = GetItemPrefab (currmentValid_Dic_DataIndex_GameObjectIndex [requestDatas.Count - 1]);
		} 
		dataTotalCount --;
		requestDatas.RemoveAt (dataIndex);
		RemovePicData (dataIndex);
		//记录需要及时赋值的item数据
		List<int> currGameObjectIndexsToUpdate = new List<int>();
		// Collection stops at the first unbound index, so only the contiguous run of bound items
		// after the deleted one is refreshed.
		for(int i=dataIndex; i<requestDatas.Count; i++){
			if(!currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(i))
				break;
			int gameObjectIndex = currmentValid_Dic_DataIndex_GameObjectIndex[i];
			currGameObjectIndexsToUpdate.Add(gameObjectIndex);
		}	
		//赋值item数据
		int currDataIndex = dataIndex;
		for(int i=0; i<currGameObjectIndexsToUpdate.Count; i++){
			int SetCodeResult = SetItemPrefabData(currGameObjectIndexsToUpdate[i], currDataIndex);
			SetItemPrefabTexture(currGameObjectIndexsToUpdate[i], currDataIndex);
			currDataIndex ++;
		}
		if (emptyGoIndex != -1) {
			currmentValid_Dic_DataIndex_GameObjectIndex.Remove(requestDatas.Count);	
			if(emptyGo != null)
			{
				//将最后2行删除后下一页会被删除的那行缓存下来 导致滑动的时候会刷新
				if(GetCurmentTotalCount() % lineItemCount == 0)
				{
					emptyGo.transform.parent.gameObject.SetActive(false);
				}
				emptyGo.SetActive(false);
			}
		}
		// WrapC counts rows below the first with negative indices, so the new bottom limit is 1 -
		// row count.
		if(listWrapScript != null)
			listWrapScript.minIndex = -GetMaxRowLines(requestDatas.Count) + 1;
	}
	
	//查看游戏对象对应数据的索引
	public int GetDataIndexFromGameObject(GameObject itemPrefab){
		// Keys outside 0..Count-1 are skipped, and -1 is returned when the object is not bound.
		int minIndex = 0;
		int maxIndex = requestDatas.Count-1;
		foreach(int dataIndex in currmentValid_Dic_DataIndex_GameObjectIndex.Keys){
			if(dataIndex >= minIndex && dataIndex <= maxIndex){
				if(GetItemPrefab(currmentValid_Dic_DataIndex_GameObjectIndex[dataIndex]).Equals(itemPrefab))
					return dataIndex;
			}else if(dataIndex > maxIndex){
				continue;
			}
		}
		return -1;
	}
	
	public void DeleteData(List<int> dataIndexList){
		if(dataIndexList == null)
			return;
		//从大到小删除，先删的数据不会移动后删数据的索引
		List<int> sortedIndexList = new List<int>(dataIndexList);
		sortedIndexList.Sort();
		for(int i=sortedIndexList.Count-1; i>=0; i--)
			DeleteData(sortedIndexList[i]);
	}
	
	//显示的所有预制item处理
	public void AllPrefabItemsExtralUI(int uiAction){
		extraUIAction = uiAction;
		for(int i=showStartIndex; i<=showStartIndex+GetScreenCanShowRowCount(); i++){
			for(int j=0; j<lineItemCount; j++){
				int itemIndex = i * lineItemCount + j;
				if (firstLineNeedSpecialObjects != null && itemIndex < firstLineNeedSpecialObjects.Count) {
					continue;
				}
				if(firstLineNeedSpecialObjects != null){
					itemIndex = itemIndex - firstLineNeedSpecialObjects.Count;
				}
				if(itemIndex >= requestDatas.Count){
					return;
				}
				if(!currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(itemIndex)){
					continue;
				}
				int gameObjectIndex = currmentValid_Dic_DataIndex_GameObjectIndex[itemIndex];
				GameObject go = GetItemPrefab(gameObjectIndex);
				if(go == null)
					continue;
				PrefabItemExtralUIAction(go, requestDatas[itemIndex], uiAction);
			}
		}
	}

	/// <summary>
	/// Number of occupied slots, counting the special items at the start of row one.
	/// </summary>
	private int GetCurmentTotalCount(){
		if(firstLineNeedSpecialObjects == null){
			return requestDatas.Count;
		}else{
			return requestDatas.Count + firstLineNeedSpecialObjects.Count;
		}
	}

	// 创建预制体 n 行数
	private void AddEmptyPrefabs(int n){
		// Row i is placed at y = -i * (height + distance), so with 180 and 20 the third row sits
		// at -400. realRowLine limits which indices GetItemPrefab accepts.
		try{
			if (preFabContainer == null){
				return;
			}
			for (int i = 0; i < n; i++){
				GameObject childGo = NGUITools.AddChild(gameObject, preFabContainer);
				float yPos = oneItemHeight * (-i) - i * oneItemVDistance;
				childGo.transform.localPosition = new Vector3(0,yPos,0);
				allItems.Add(childGo);
			}
			//设置真实的行数
			realRowLine = n;
		}catch(MissingReferenceException e){
			Debug.LogWarning(e.Message);
		}
	}
	
	//当面板移动的处理方法
	private void PanelMove(UIPanel panel){
		if(requestDatas.Count == 0)
			return;
		float nowPanelY = panel.transform.localPosition.y;
		
		// Below the start position nothing but lastPanelY is updated.
		if (nowPanelY >= panelStartY)
		{
			//最开始的index
			int currRowStartIndex = (int)(nowPanelY - panelStartY)/(oneItemHeight + oneItemVDistance);
			// Paging is checked only when the panel has moved up more than a tenth of the pitch
			// since the last call; with pitch 200, going from 1000 to 1025 passes because 25 is
			// more than 20.
			if (nowPanelY > lastPanelY + (oneItemHeight + oneItemVDistance) / 10f) {
				if (PreRefreshPriorityCondition()){
					if (PreRefreshCondition(currRowStartIndex)) {
						// LoadAll is reported when the loaded rows fill at least a screen and the
						// visible window reaches the last loaded row; otherwise the page is asked
						// for more.
						if(GetMaxRowLines(requestDatas.Count) >= GetScreenCanShowRowCount() && currRowStartIndex + GetScreenCanShowRowCount() >= GetMaxRowLines(requestDatas.Count)){
							pageScript.UIListRefresh(LoadingStateEnum.LoadAll);
						}else{
							pageScript.UIListRefresh(LoadingStateEnum.None);
						}
					}
				}else if(GetMaxRowLines(dataTotalCount) >= GetScreenCanShowRowCount() && currRowStartIndex + GetScreenCanShowRowCount() >= GetMaxRowLines(dataTotalCount) && dataTotalCount == requestDatas.Count){
					pageScript.UIListRefresh(LoadingStateEnum.LoadAll);
				}else if(dataTotalCount > requestDatas.Count && dataTotalCount > searchRows && PreRefreshCondition(currRowStartIndex)){
					pageScript.UIListRefresh(LoadingStateEnum.None);
				}
			}
			
			showStartIndex = currRowStartIndex;
			if(listWrapScript != null)
				listWrapScript.WrapContent();
			if(extraUIAction >= 0)
				AllPrefabItemsExtralUI(extraUIAction);
		}
		lastPanelY = nowPanelY;
	}

	//不是第一页数据，继续添加数据
	private void AddNotfirstpageData(List<UIListItemDataStruct> datas){
		requestDatas.AddRange(datas);
		int currmentMaxIndex = GetMaxRowLines(requestDatas.Count);
		if(listWrapScript != null){
			listWrapScript.maxIndex = 0;
			listWrapScript.minIndex = -currmentMaxIndex + 1;
		}
		SetPageBottomPosition();
	}
	//重置列表的数据
	private void AddFirstPageData(List<UIListItemDataStruct> datas, List<GameObject> specialItems = null){
		Free();
		ObletroTool.ClearChildren(gameObject);

		int dataCount = datas.Count;
		firstLineNeedSpecialObjects = specialItems;
		int specialItemCount = 0;
		if(specialItems != null)
			specialItemCount = specialItems.Count;
		if(dataCount>0 || specialItemCount>0){
			// Creates min(default, needed) rows: with default 6, 10 items, 2 per row and no
			// special items, 5 rows are created and WrapC stays off because every row already
			// exists.
			int currmentCreatePrefabRowCount = DefaultCreatePrefabRowCount();
			int dataNeedRows = GetMaxRowLines(dataCount);
			if(currmentCreatePrefabRowCount>dataNeedRows)
				currmentCreatePrefabRowCount = dataNeedRows;
			AddEmptyPrefabs(currmentCreatePrefabRowCount);
			listWrapScript = null;
			if(currmentCreatePrefabRowCount == DefaultCreatePrefabRowCount())
			{
				listWrapScript = gameObject.GetComponent<WrapC>();
				listWrapScript.onInitializeItem =  UpdateResultItem;
				listWrapScript.Init();
			}
						
			showStartIndex =0;
			
			requestDatas.AddRange(datas);
			//重置数据
			for(int i=0; i<allItems.Count; i++){
				for (int j = 0; j < lineItemCount; j++) {
					int itemIndex = i * lineItemCount + j;
					// 如果是要显示特殊对象的个数，用特殊对象显示
					if (itemIndex < specialItemCount){
						ItemPrefabSetSpecialUI(allItems[i], j);
					}else if(itemIndex < (specialItemCount + datas.Count)){
						SetItemPrefabData(itemIndex,itemIndex - specialItemCount);
						SetItemPrefabTexture(itemIndex, itemIndex - specialItemCount);
					}else{
						GameObject go = GetItemPrefab(itemIndex);
						go.SetActive(false);
					}
				}
			}
			
			if(listWrapScript != null){
				listWrapScript.maxIndex = 0;
				listWrapScript.minIndex = -GetMaxRowLines(requestDatas.Count) + 1;
			}
			
			// Moves the panel back to its start and puts the scroll bar back at the top before it
			// is attached again.
			if(sBar != null){
				panel.transform.localPosition = new Vector3(0, panelStartY, 0);
				sBar.value = 0;
				scrollView.verticalScrollBar = sBar;
			}
			
			//并设置底部gameobject的位置，否则可能造成最底下的一行的内容出现在页面最下面
			SetPageBottomPosition();
		}else{
			// Empty result: the bottom marker is still placed, the subclass shows its empty UI and
			// the scroll bar is detached.
			SetPageBottomPosition();
			SetEmptyResultUI();
			if(listWrapScript != null)
				listWrapScript.minIndex = 0;
			scrollView.verticalScrollBar = null;
		}
		
		
		try{
			// Resetting position, drag amount and clip offset together puts the view back at the
			// top the same way it was captured in InitScrollViewParam.
			scrollView.transform.localPosition=new Vector3(0,panelStartY,0);
			
			scrollView.SetDragAmount(0,0, false);
			panel.clipOffset = panelOffset;
			scrollView.UpdatePosition();
			
			FirstLineSpecitalItemsSetParam();
			listActionFinished = true;
			scrollView.restrictWithinPanel = true;
		}catch(MissingReferenceException e){
			Debug.LogWarning(e.Source + ":" + e.Message);
		}
		// Runs after the reset so the first binding pass uses the restored panel position.
		if(listWrapScript != null)
			listWrapScript.WrapContent();
	}
		
	//内容控制在控件范围内和列表底端？
	private void SetPageBottomPosition(){
		// Lowest y = (rows - 0.5) * height + (rows - 1) * distance, but never less than 95% of the
		// screen minus the visible bars: 3 rows of 200 with distance 20 gives 540, which is raised
		// to 850 on a 1000-high screen with a 100 top bar.
		try{
			int gameObjectMaxRows = GetMaxRowLines(requestDatas.Count);
			YXPageInfo pageInfo = pageScript.GetComponent<YXPageInfo>();
			
			float screenHeight = FrameConst.screenHeight * 0.95f;
			if(!pageInfo.hideTopbar)
				screenHeight -= pageInfo.topbarHeight;
			if(!pageInfo.hideBottombar)
				screenHeight -= pageInfo.bottombarHeight;
			float panelLowY = (gameObjectMaxRows - 0.5f) * oneItemHeight + (gameObjectMaxRows - 1) * oneItemVDistance;
			

			//最底下的一行内容可以显示出来
			if(panelLowY < screenHeight)
				panelLowY = screenHeight;
			//设置底部y轴位置的gameobject位置
			pageScript.UIListCurrmentLowPosition(new Vector3(0, -panelLowY, 0));
		}catch(MissingReferenceException e){
			Debug.LogWarning(e.Source + ":" + e.Message);
		}
	}

	#region 管理网络数据到物体数据具体操作
	//清除pic里的所有dataIndex下的pic数据
	private void RemovePicData(int dataIndex){
		//被删的数据没有图片时，后面的图片也要前移
		if(pics.ContainsKey(dataIndex) && pics[dataIndex] != null)
			Destroy (pics [dataIndex]);
		for(int i=dataIndex; i<requestDatas.Count; i++){
			if(!pics.ContainsKey(i+1)){
				pics.Remove(i);
				continue;
			}
			pics[i] = pics[i+1];
		}
		//原来最后一条的索引已没有数据，去掉它的图片（已前移或已销毁）
		pics.Remove(requestDatas.Count);
	}

	//设置数据索引和gameobject物体索引对应
	private void SetValid_Dic_DataIndex_GameObjectIndex(int dataIndex, int gameObjectIndex){
		// Out-of-range pairs are ignored, which also covers items beyond the created rows.
		if(dataIndex < 0 || gameObjectIndex < 0 || dataIndex >= requestDatas.Count || gameObjectIndex >= realRowLine * lineItemCount)
			return;
		if(currmentValid_Dic_DataIndex_GameObjectIndex.ContainsValue(gameObjectIndex)){
			// The loop breaks right after Remove, because continuing to enumerate a Dictionary
			// after changing it throws.
			foreach(var item in currmentValid_Dic_DataIndex_GameObjectIndex){
				if(item.Value.Equals(gameObjectIndex)){
					currmentValid_Dic_DataIndex_GameObjectIndex.Remove(item.Key);
					break;
				}
			}
		}
		if(currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(dataIndex))
			currmentValid_Dic_DataIndex_GameObjectIndex[dataIndex] = gameObjectIndex;
		else
			currmentValid_Dic_DataIndex_GameObjectIndex.Add(dataIndex, gameObjectIndex);
	}

	/// <summary>
	/// Flat index 7 with 3 per row is row 2, column 1. Returns null for negative indices or rows
	/// not created, and as a side effect makes the row container active.
	/// </summary>
	private GameObject GetItemPrefab(int gameObjectIndex){
		if(gameObjectIndex < 0)
			return null;
		int rowLineIndex = gameObjectIndex/lineItemCount;
		int colItemIndex = gameObjectIndex%lineItemCount;
		if(rowLineIndex >= realRowLine)
			return null;
		allItems[rowLineIndex].SetActive(true);
		return allItems[rowLineIndex].transform.GetChild(colItemIndex).gameObject;
	}

	//设置预制体数据,1 -1 0三种
	private int SetItemPrefabData(int gameObjectIndex, int dataIndex){
		if(dataIndex>=requestDatas.Count)
			return 0;
		GameObject itemPrefab = GetItemPrefab(gameObjectIndex);
		if(itemPrefab == null)
			return -1;
		itemPrefab.SetActive (true);

		BeginUpdateItem(itemPrefab);
		InitItemData(itemPrefab, requestDatas[dataIndex].data);
		//设置数据索引和游戏对象的索引对应
		SetValid_Dic_DataIndex_GameObjectIndex(dataIndex, gameObjectIndex);
		
		return 1;
	}
	
	
	//给预制体设置贴图，并显示
	private bool SetItemPrefabTexture(int gameObjectIndex, int dataIndex){
		// Returns false when images are off, the index is out of range, or no item or texture
		// exists.
		if(!haveImg || dataIndex < 0 || dataIndex >= requestDatas.Count)
			return false;
		GameObject itemPrefab = GetItemPrefab(gameObjectIndex);
		if(itemPrefab == null)
			return false;
		UITexture itemTexture = ItemPrefabGetTexture(itemPrefab);
		if(itemTexture == null)
			return false;
		//如果没有贴图，显示默认的贴图
		if(requestDatas[dataIndex].img==null || requestDatas[dataIndex].img.Length == 0){
			SetDefaultTexture(itemPrefab, requestDatas[dataIndex].data);
			//显示主图片之后
			AfterShowMainTexture(itemPrefab, requestDatas[dataIndex]);
		}else{
			//如果有贴图，选择从内存读取或下载
			itemTexture.mainTexture = null;
			if(pics.ContainsKey(dataIndex)){
				itemTexture.mainTexture = pics[dataIndex];
				AfterShowMainTexture(itemPrefab, requestDatas[dataIndex]);
			}else{
				// The null placeholder marks the download as started, so rebinding this index
				// before it finishes does not download it again.
				pics.Add(dataIndex, null);
				//下载完成时按开始下载的那条数据找它现在的索引：列表已重新加载或删除了它就不存也不显示
				System.Object itemData = requestDatas[dataIndex].data;
				StartCoroutine(DownLoadPic.GetImg(requestDatas[dataIndex].img, dataIndex, delegate(int index, Texture pic){
					// The index may have shifted through deletions while the download ran, so the
					// captured data object is looked up again; if it is gone, the picture is
					// neither stored nor shown.
					int currDataIndex = GetDataIndex(itemData);
					if(currDataIndex >= 0)
						DownLoadPicSuc(currDataIndex, pic);
				}));
			}
		}
		return true;
	}

	//预制体 预制体的第几列特殊排序
	private void ItemPrefabSetSpecialUI(GameObject rowContainer, int colIndex){
		// Hides the regular child at colIndex and shows the special clone stored at child index
		// lineItemCount + colIndex; it is instantiated only when that child does not exist yet.
		if(rowContainer != null && firstLineNeedSpecialObjects != null && colIndex < firstLineNeedSpecialObjects.Count){
			GameObject targetChild = rowContainer.transform.GetChild(colIndex).gameObject;
				targetChild.SetActive(false);
			
			if(rowContainer.transform.childCount < lineItemCount + colIndex + 1){
				GameObject specialGo = NGUITools.AddChild(rowContainer, firstLineNeedSpecialObjects[colIndex]);
				specialGo.transform.localPosition = targetChild.transform.localPosition;
			}
			rowContainer.transform.GetChild(lineItemCount + colIndex).gameObject.SetActive(true);

			// Column 0 restarts the list, so columns must be visited in ascending order from 0 for
			// it to hold each clone once.
			if(colIndex == 0){
				if(firstLineSpecialChildren == null)
					firstLineSpecialChildren = new List<GameObject>();
				firstLineSpecialChildren.Clear();
			}
			
			firstLineSpecialChildren.Add(rowContainer.transform.GetChild(lineItemCount + colIndex).gameObject);
		}
	}
	
	
	//隐藏这一行的特殊标志
	private void RemoveSpecialItem(GameObject rowContainer){
		if(firstLineNeedSpecialObjects == null)
			return;
		int n = rowContainer.transform.childCount;
		for(int i = lineItemCount; i < n; i++){
			rowContainer.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// WrapC callback. realIndex is 0 for the first row and negative below it, so data index =
	/// -realIndex * lineItemCount + column - special count: with 3 per row and 1 special item,
	/// realIndex -2 and column 0 give 5.
	/// </summary>
	private void UpdateResultItem(GameObject go, int wrapIndex, int realIndex) 
	{
		//隐藏特殊行gameobject物体
		int currmentMaxIndex = GetMaxRowLines(requestDatas.Count);
		if(-realIndex >= 0 && -realIndex < currmentMaxIndex){
			RemoveSpecialItem(go);
			
			//刷新预制体里面的内容
			for(int i=0; i<lineItemCount; i++){
				int gameObjectIndex = wrapIndex * lineItemCount + i;
				if(realIndex == 0 && firstLineNeedSpecialObjects != null && i< firstLineNeedSpecialObjects.Count){
					ItemPrefabSetSpecialUI(allItems[wrapIndex], i);
					//如果是第一行的元素，要更新字典
					foreach(var item in currmentValid_Dic_DataIndex_GameObjectIndex){
						if(item.Value.Equals(gameObjectIndex)){
							currmentValid_Dic_DataIndex_GameObjectIndex.Remove(item.Key);
							break;
						}
					}
				}else{
					if(realIndex == 0 && firstLineNeedSpecialObjects != null && i == firstLineNeedSpecialObjects.Count)
						FirstLineSpecitalItemsSetParam ();
					int dataIndex = -realIndex * lineItemCount + i;
					if(firstLineNeedSpecialObjects != null )
						dataIndex =  dataIndex - firstLineNeedSpecialObjects.Count;
					//如果数据没有了，隐藏掉
					if(dataIndex >= requestDatas.Count){
						//不需要更新索引，因为游戏对象可能显示特殊item.如果重新显示游戏对象，特殊item会消失
						GameObject itemPrefab = GetItemPrefab(gameObjectIndex);
						if(itemPrefab != null)
							itemPrefab.SetActive(false);
					}else{
						SetItemPrefabData(gameObjectIndex, dataIndex);
						SetItemPrefabTexture(gameObjectIndex, dataIndex);
					}
				}
			}
		}
	}
	#endregion


	//下载图片成功的回调方法
	private void DownLoadPicSuc(int index, Texture pic){
		// Replaces the placeholder, so the following SetItemPrefabTexture call takes the cached
		// branch.
		pics[index] = pic;
		if(currmentValid_Dic_DataIndex_GameObjectIndex.ContainsKey(index))
			SetItemPrefabTexture(currmentValid_Dic_DataIndex_GameObjectIndex[index], index);
	}
	/// <summary>
	/// Clearing allItems only drops the references, since row objects are destroyed separately by
	/// ClearChildren. Setting realRowLine to 0 makes GetItemPrefab return null until new rows are
	/// created.
	/// </summary>
	private void Free(){
		//经确认pic中销毁的纹理，在预制体中显示就不是预制体bug了，并且会被unity纹理管理程序自动销毁
		pics.Clear();

		if(allItems != null)
			allItems.Clear ();
		if(firstLineSpecialChildren != null)
			firstLineSpecialChildren.Clear ();
		//特殊项列表是调用者的，只放开引用，不清空
		if(firstLineNeedSpecialObjects != null)
			firstLineNeedSpecialObjects = null;
		if(currmentValid_Dic_DataIndex_GameObjectIndex != null)
			currmentValid_Dic_DataIndex_GameObjectIndex.Clear ();
		if(requestDatas != null)
			requestDatas.Clear ();
		Resources.UnloadUnusedAssets ();

		realRowLine = 0;
		
	}
	private void OnDestroy(){
		Free();
	}
	// 释放指定的一个图片资源
	// 只是用来修改内存控制中的释放列表相关内存
	private bool FreeOneTexture(int dataIndex){//释放成功返回true，不存在返回false
		if(!pics.ContainsKey(dataIndex))
			return false;
		if(pics[dataIndex] == null)
			return true;
		Destroy(pics[dataIndex]);
		pics.Remove(dataIndex);
		return true;
	}
	// 列表中看不到的元素释放图片资源 “内存管理”
	private void FreePartOfMemoryTexture(){
		if(!haveImg)
			return;
		//清除前面的
		for(int i=(showStartIndex - realRowLine)*lineItemCount - 1; i>=0; i--)
			if(!FreeOneTexture(i))
				break;
		//清除后面的
		for(int i=(showStartIndex + realRowLine)*lineItemCount; i<requestDatas.Count; i++)
			if(!FreeOneTexture(i))
				break;
	}
}
