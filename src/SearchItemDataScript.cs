/*
 * Fills one search-result list item from one of several record types: hot-search org, generic
 * search row, my org, course, free trial or discounted course. Each Init method stores the
 * record's id and a map string, sets child labels, toggles badge objects and registers ClickItem
 * once. The generic-row overload dispatches on itemType to the org, course, discounted-course or
 * trial layout. ClickItem opens a detail page chosen by itemType with the id and map string.
 * ShowMap plays a button sound and then asks the root object to open a map with that string.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchItemDataScript : MonoBehaviour {

	/// <summary>
	/// Selects both the layout that InitOneItemUI fills and the detail page that ClickItem opens.
	/// </summary>
	public SearchTypeEnum itemType;
	/// <summary>
	/// renzheng, youhui and pinji are badge objects switched on or off per record. A badge that a
	/// given Init does not touch keeps its previous state.
	/// </summary>
	public GameObject renzheng;
	public GameObject youhui;
	public GameObject pinji;

	/// <summary>
	/// Limit passed as the last argument to SetChildLabelText for the view count, address, price
	/// and distance labels; name labels use 12 and other labels their own limits.
	/// </summary>
	private const int textShowMaxLength = 14;
	/// <summary>
	/// Built by SetMapParam as coordinates, a comma, then the name. It is null until an Init runs,
	/// which MapInvoking checks.
	/// </summary>
	private string openMapParam;
	/// <summary>
	/// Nullable; it starts at 0 and is replaced by the record's id, which may itself be null.
	/// </summary>
	private long? id = 0;

	public void InitData(SearchHotOrgModel.SearchOneData oneItemData)
	{
		// Latitude comes first: latitude 30.5, longitude 114.3 and name A give 30.5,114.3,A.
		SetMapParam(oneItemData.latitude + "," + oneItemData.longitude, oneItemData.name);
		SetId (oneItemData.id);

		double showDist = 0.0f;
		// GetDistanceFromJWD writes the distance into showDist, which then feeds the distance
		// label.
		ObletroTool.GetDistanceFromJWD(oneItemData.longitude, oneItemData.latitude, out showDist);
		InitOneOrgUI (oneItemData.name, oneItemData.click, oneItemData.countPre, oneItemData.countStar, oneItemData.labelVip, oneItemData.addr, showDist);

		// Assigned only while no handler exists, so re-initialising a reused item does not replace
		// the handler.
		if(UIEventListener.Get(gameObject).onClick == null)
			UIEventListener.Get(gameObject).onClick = ClickItem;
	}

	public void InitData(SearchRequestModel.SearchOneData oneItemData)
	{
		// latlng already arrives as one combined string, so it is used as is.
		SetMapParam(oneItemData.latlng, oneItemData.orgName);
		SetId (oneItemData.id);

		InitOneItemUI (oneItemData);

		if(UIEventListener.Get(gameObject).onClick == null)	
			UIEventListener.Get(gameObject).onClick = ClickItem;
	}

	public void InitMyOrgData(OrgModel.Org oneItemData)
	{
		SetMapParam(oneItemData.latitude + "," + oneItemData.longitude, oneItemData.name);
		SetId (oneItemData.id);

		if(UIEventListener.Get(gameObject).onClick == null)
			UIEventListener.Get(gameObject).onClick = ClickItem;

		ObletroTool.SetChildLabelText (gameObject, "LabelOrgName", oneItemData.name, false, 12);
		ObletroTool.SetChildLabelText (gameObject, "LabelNumSee", oneItemData.click + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		ObletroTool.SetChildLabelText (gameObject, "LabelOrgAddress", oneItemData.addr, false, SearchItemDataScript.textShowMaxLength);
		// The certification badge shows when labelVip is exactly 0, the offer badge when countPre
		// is above 0, and the rating badge when countStar is above 0. Comparisons with null are
		// false, so a null value hides its badge.
		renzheng.SetActive (oneItemData.labelVip != null && oneItemData.labelVip == 0);
		youhui.SetActive (oneItemData.countPre != null && oneItemData.countPre > 0);
		pinji.SetActive (oneItemData.countStar != null && oneItemData.countStar > 0);



	    // Unlike the paths that pass a numeric distance, this one gets an already formatted string
	    // from the tool.
	    string distance = ObletroTool.GetStringdistanceFromJWD(oneItemData.longitude,oneItemData.latitude);
		ObletroTool.SetChildLabelText (gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	public void InitMyKechenData(KechenModel.Kechen oneItemData)
	{
		SetMapParam(oneItemData.latitude + "," + oneItemData.longitude, oneItemData.orgName);
		SetId (oneItemData.id);
		if(UIEventListener.Get(gameObject).onClick == null)
			UIEventListener.Get(gameObject).onClick = ClickItem;

		ObletroTool.SetChildLabelText (gameObject, "LabelKechenName", oneItemData.name, false, 12);
		ObletroTool.SetChildLabelText (gameObject, "LabelOrgName", oneItemData.orgName, false, 12);
		string kechenPrice = null;
		// A null priceInt shows 0元/年, and codes 0–3 pick a yearly price band. Any other code
		// leaves kechenPrice null when it is passed to the label.
		if(oneItemData.priceInt == null)
		{
			kechenPrice = "0元/年";
		}
		else
		{
			switch(oneItemData.priceInt)
			{
				case 0:
				kechenPrice = "5000元以下/年";
					break;
				case 1:
					kechenPrice = "5001-10000元/年";
					break;
				case 2:
					kechenPrice = "10001-20000元/年";
					break;
				case 3:
					kechenPrice = "20000元以上/年";
					break;
			}
		}
		ObletroTool.SetChildLabelText (gameObject, "LabelKechenPrice", kechenPrice, false, SearchItemDataScript.textShowMaxLength);
		ObletroTool.SetChildLabelText (gameObject, "LabelNumSee", oneItemData.click + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		renzheng.SetActive (oneItemData.labelVip != null && oneItemData.labelVip == 0);
		// Here the offer badge needs labelPre == 0, not a count above 0 as in the org paths.
		youhui.SetActive (oneItemData.labelPre != null && oneItemData.labelPre == 0);

		string distance = ObletroTool.GetStringdistanceFromJWD(oneItemData.longitude, oneItemData.latitude);
		ObletroTool.SetChildLabelText (gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	public void InitMyMianfeitiyanData(MianfeitiyanModel.Mianfeitiyan oneItemData)
	{
		SetMapParam(oneItemData.latitude + "," + oneItemData.longitude, oneItemData.orgName);
		SetId (oneItemData.id);
		if(UIEventListener.Get(gameObject).onClick == null)
			UIEventListener.Get(gameObject).onClick = ClickItem;
		
		ObletroTool.SetChildLabelText (gameObject, "LabelShitingName", oneItemData.title, false, 12);
		ObletroTool.SetChildLabelText (gameObject, "LabelOrgName", "所属机构:" + oneItemData.orgName, false, 17);
		// Both ends go through TimeUtil.GetDateTime and the yyy/MM/dd pattern, which prints the
		// full year when it has four digits.
		ObletroTool.SetChildLabelText (gameObject, "LabelKechenTime", "体验时间:" + TimeUtil.GetDateTime(oneItemData.startTime).ToString("yyy/MM/dd") + "-" + TimeUtil.GetDateTime(oneItemData.endTime).ToString("yyy/MM/dd"), false, 30);
		ObletroTool.SetChildLabelText (gameObject, "LabelNumSee", oneItemData.click + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		renzheng.SetActive (oneItemData.labelVip != null && oneItemData.labelVip == 0);
		// The trial's rating badge shows when labelStar is 0.
		pinji.SetActive (oneItemData.labelStar != null && oneItemData.labelStar == 0);
		string distance = ObletroTool.GetStringdistanceFromJWD(oneItemData.longitude, oneItemData.latitude);
		ObletroTool.SetChildLabelText (gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	public void InitMyTehuiKechenData(KechenModel.Kechen oneItemData)
	{
		SetMapParam (oneItemData.latitude + "," + oneItemData.longitude, oneItemData.orgName);
		SetId (oneItemData.id);
		if(UIEventListener.Get(gameObject).onClick == null)
			UIEventListener.Get(gameObject).onClick = ClickItem;

		double showDist = 0.0f;
		ObletroTool.GetDistanceFromJWD(oneItemData.longitude, oneItemData.latitude, out showDist);

		// A null discountType or discount falls back to 0 before being passed on as a non-nullable
		// value.
		int discountType = 0;
		if(oneItemData.discountType != null)
			discountType = (int)oneItemData.discountType;
		float discount = 0;
		if(oneItemData.discount != null)
			discount = (float)oneItemData.discount;

		InitOneTehuiKechenUI(oneItemData.name, oneItemData.amount, discountType, discount, oneItemData.click, oneItemData.labelVip,showDist);
	}

	private void InitOneItemUI(SearchRequestModel.SearchOneData oneItemData)
	{
		// Any itemType other than org, kechen or tehuikechen is rendered as a free trial.
		if(itemType == SearchTypeEnum.org)
		{
			InitOneOrgUI(oneItemData.orgName, oneItemData.click, oneItemData.cpre, oneItemData.cstar, oneItemData.vip, oneItemData.address, oneItemData.dist);
		}
		else if(itemType == SearchTypeEnum.kechen)
		{
			InitOneKechenUI(oneItemData.img, oneItemData.name, oneItemData.orgName, oneItemData.priceInt, oneItemData.click, oneItemData.latlng, oneItemData.pre, oneItemData.vip, oneItemData.dist);
		}
		else if(itemType == SearchTypeEnum.tehuikechen)
		{
			int discountType = 0;
			if(oneItemData.discountType != null)
				discountType = (int)oneItemData.discountType;
			float discount = 0;
			if(oneItemData.discount != null)
				discount = (float)oneItemData.discount;

			InitOneTehuiKechenUI(oneItemData.name, oneItemData.amount, discountType, discount, oneItemData.click, oneItemData.vip,oneItemData.dist);
		}
		else
		{
			InitOneShitingUI(oneItemData.img, oneItemData.name, oneItemData.orgName, oneItemData.start_time, oneItemData.end_time, oneItemData.click, oneItemData.latlng, oneItemData.vip, oneItemData.star,oneItemData.dist);
		}
	}

	/// <summary>
	/// Inits the one org UI.
	/// </summary>
	/// <param name="address">Address.</param>
	private void InitOneOrgUI(string orgName, long? numSee, int? hui, int? star, int? vip, string address, double? dist =null)
	{
		ObletroTool.SetChildLabelText(gameObject, "LabelOrgName", orgName, false, 12);
		ObletroTool.SetChildLabelText(gameObject, "LabelNumSee", numSee + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		ObletroTool.SetChildLabelText(gameObject, "LabelOrgAddress", address, false, SearchItemDataScript.textShowMaxLength);
		// vip 0 shows the certification badge; hui and star must be positive for their badges.
		renzheng.SetActive ((vip != null) && (vip == 0));
		youhui.SetActive ((hui != null) && (hui > 0));
		pinji.SetActive ((star != null) && (star > 0));

		string distance = null; 
		// F1 rounds to one decimal, so 3.46 becomes 3.5km. A null dist formats as an empty string,
		// giving just km.
		distance = string.Format ("{0:F1}", dist) + "km";
		ObletroTool.SetChildLabelText(gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	/// <summary>
	/// Inits the one item UI.
	/// </summary>
	/// <param name="imgPath">Image path.</param>
	/// <param name="shitingName">Shiting name.</param>
	/// <param name="orgName">Org name.</param>
	/// <param name="statTime">Stat time.</param>
	/// <param name="endTime">End time.</param>
	/// <param name="numSee">Number see.</param>
	/// <param name="jwd">Jwd.</param>
	/// <param name="vip">Vip.</param>
	private void InitOneShitingUI(string imgPath, string shitingName, string orgName, long? statTime, long? endTime, long? numSee, string jwd, int? vip,int? star, double? dist)
	{
		ObletroTool.SetChildLabelText(gameObject, "LabelShitingName", shitingName, false, 12);
		ObletroTool.SetChildLabelText(gameObject, "LabelOrgName", "所属机构:" + orgName, false, 17);
		// statTime and endTime must both have values here, because .Value throws
		// InvalidOperationException on null.
		ObletroTool.SetChildLabelText(gameObject, "LabelKechenTime", "体验时间:" + TimeUtil.GetDateTime(statTime.Value).ToString("yyy/MM/dd") + "-" +  TimeUtil.GetDateTime(endTime.Value).ToString("yyy/MM/dd"), false, 30);
		ObletroTool.SetChildLabelText(gameObject, "LabelNumSee", numSee + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		renzheng.SetActive (vip != null && vip == 0);
		// Only renzheng and pinji are touched; youhui keeps whatever state it had.
		pinji.SetActive (star != null && star == 0);
		string distance = string.Format ("{0:F1}", dist) + "km";
		ObletroTool.SetChildLabelText(gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	/// <summary>
	/// Inits the one kechen UI.
	/// </summary>
	/// <param name="imgPath">Image path.</param>
	/// <param name="kechenName">Kechen name.</param>
	/// <param name="orgName">Org name.</param>
	/// <param name="price">Price.</param>
	/// <param name="numSee">Number see.</param>
	/// <param name="jwd">Jwd.</param>
	/// <param name="hui">Hui.</param>
	/// <param name="vip">Vip.</param>
	private void InitOneKechenUI(string imgPath, string kechenName, string orgName, int? price, long? numSee, string jwd, int? hui, int? vip, double? dist)
	{
		ObletroTool.SetChildLabelText(gameObject, "LabelKechenName", kechenName, false, 12);
		ObletroTool.SetChildLabelText(gameObject, "LabelOrgName", orgName, false, 12);
		string kechenPrice = null;
		if(price == null)
		{
			kechenPrice = "0元/年";
		}
		else
		{
			// Same band mapping as InitMyKechenData: 2 gives 10001-20000元/年, and an unlisted code
			// leaves the text null.
			switch(price)
			{
			case 0:
				kechenPrice = "5000元以下/年";
				break;
			case 1:
				kechenPrice = "5001-10000元/年";
				break;
			case 2:
				kechenPrice = "10001-20000元/年";
				break;
			case 3:
				kechenPrice = "20000元以上/年";
				break;
			}
		}
		ObletroTool.SetChildLabelText(gameObject, "LabelKechenPrice", kechenPrice, false, SearchItemDataScript.textShowMaxLength);
		ObletroTool.SetChildLabelText(gameObject, "LabelNumSee", numSee + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		renzheng.SetActive (vip != null && vip == 0);
		// The offer badge needs hui == 0 here, matching the course path in InitMyKechenData.
		youhui.SetActive (hui != null && hui == 0);

		string distance = string.Format ("{0:F1}", dist) + "km";
		ObletroTool.SetChildLabelText(gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	/// <summary>
	/// Inits the one tehui kechen UI.
	/// </summary>
	/// <param name="kechenName">Kechen name.</param>
	/// <param name="oldPrice">Old price.</param>
	/// <param name="numSee">Number see.</param>
	/// <param name="vip">Vip.</param>
	private void InitOneTehuiKechenUI(string kechenName, float? oldPrice, int discountType, float discount, long? numSee,int? vip, double? dist)
	{
		ObletroTool.SetChildLabelText(gameObject, "LabelKechenName", kechenName, false, 12);
		// A null oldPrice prints 0, so 1200 gives 价格：1200元 and null gives 价格：0元.
		ObletroTool.SetChildLabelText(gameObject, "LabelPrice", "价格：" + (oldPrice == null?0:oldPrice) + "元", false, 16);
		// The discount text comes from GetPriceYouhuiDescription with the type and amount,
		// followed by a fixed suffix.
		ObletroTool.SetChildLabelText(gameObject, "LabelYouhuiDescription", ObletroTool.GetPriceYouhuiDescription(discountType, discount) + "（在线报名特惠）", false, 20);
		ObletroTool.SetChildLabelText(gameObject, "LabelNumSee", numSee + "人浏览", true, SearchItemDataScript.textShowMaxLength);
		renzheng.SetActive (vip != null && vip == 0);
		string distance = string.Format ("{0:F1}", dist) + "km";
		ObletroTool.SetChildLabelText(gameObject, "LabelDistance", distance, true, SearchItemDataScript.textShowMaxLength);
	}

	/// <summary>
	/// Sets the identifier.
	/// </summary>
	/// <param name="id">Identifier.</param>
	private void SetId(long? id)
	{
		this.id = id;
	}

	private void SetMapParam(string jwd, string name)
	{
		// The same string also travels to the detail page under the key jwd in ClickItem.
		openMapParam = jwd + "," + name;
	}

	public void ShowMap()
	{
		SelbeVexAudio.Instanse ().Play (SelbeVexAudio.MusicType.Button);
		// The map call runs 0.2 s after the sound. MapInvoking does nothing when there is no map
		// string or no root instance.
		Invoke ("MapInvoking",0.2f);
	}
	void MapInvoking(){
		if (openMapParam !=null &&UIRootInit.rootInstance != null) {
			P.LogGreen (openMapParam);
			// Passes the combined coordinate and name string unchanged as the argument of openMap.
			UIRootInit.rootInstance.CallAndroidFunction ("openMap",openMapParam);
		}
	}

	public void ClickItem(GameObject obj)
	{
		Dictionary<string, object> data = new Dictionary<string, object >();
		// The id is boxed as long?, so a null id is stored as null.
		data.Add ("id", id);
		data.Add ("jwd", openMapParam);
		// Default target for any itemType other than the three listed below, which is the
		// free-trial layout in InitOneItemUI.
		string pageName = "Org/OrgFree/OrgFree";
		if (itemType == SearchTypeEnum.org) {
			pageName = "Org/OrgDetail2.0/OrgDetail2.0";
		}
		else if(itemType == SearchTypeEnum.kechen)
		{
			pageName = "Org/CourseDetail2.0/CourseDetail2.0";
		}
		else if(itemType == SearchTypeEnum.tehuikechen)
		{
			pageName = "TehuiKechenXiangqin_Page";
		}

		// Opens the chosen page with both flags false, passing the id and jwd entries built above.
		YXFrame.Instanse().ToPage (pageName, data, false, false);
	}
}
