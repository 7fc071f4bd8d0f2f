/*
 * Runs the current user's profile page. OnOpen builds the top and bottom bars and wires click
 * handlers on the avatar, the counters, the exit button and eleven menu items. Shortly afterwards
 * it sends three requests, for profile stats, wallet state and messages. The replies fill the
 * counter labels, keep the wallet reply in qianbaoData for the wallet menu item, and store fetched
 * messages before resetting the message button. Other code can call UpdateInterface with keys to
 * reload only some parts, and Update copies the user name into its label on every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class My_Main_Page : YXPage {
	
	
	public UITexture face;
	public UILabel labelName;
	
	/// <summary>
	/// Needs at least four labels in this order: fans, attention, level and rank. The first, second
	/// and fourth each need a child object, which is what receives the click.
	/// </summary>
	public List<UILabel> numLabels;
	
	public GameObject kongjianYulan;
	public List<GameObject> mainClickItem;
	public GameObject exitButton;
    /// <summary>
    /// Assigned in OnOpen and read again when the message reply arrives.
    /// </summary>
    GameObject topMsgBtn;
	#region monobehaviour
	/// <summary>
	/// Rewriting the name on every frame makes a rename done elsewhere show up without reopening
	/// the page.
	/// </summary>
	void Update()
	{
		labelName.text = UserAccountInformation.name;
	}
	#endregion
	
	#region page callback
	public override void OnOpen (Dictionary<string, object> data = null)
	{
		AddTopBarChild("TopBtnMenu");
		AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("我的");


		AddBottomBarChild("BottomMenuBar").GetComponent<BottomMenuBar>().select(BottomMenuBar.MenuBarItem.Mine);

        topMsgBtn = AddTopBarChild("TopBtnMsg");

		labelName.text = UserAccountInformation.name;
		ObletroTool.SetPlayerFaceTexture(face.gameObject);
		
		UIEventListener.Get(face.gameObject).onClick = FaceClick;
		
		#region 空间预览
		UIEventListener.Get(kongjianYulan).onClick = KongjianYulan;
		#endregion
		
		#region 退出登录
		UIEventListener.Get(exitButton).onClick = ExitAccount;
		#endregion
		
		#region 两个粉丝数按钮
		// Both counters share NumberClick, which tells them apart by comparing the sender with the
		// first label's child.
		UIEventListener.Get(numLabels[0].gameObject.transform.GetChild(0).gameObject).onClick = NumberClick;
		UIEventListener.Get(numLabels[1].gameObject.transform.GetChild(0).gameObject).onClick = NumberClick;

		UIEventListener.Get(numLabels[3].gameObject.transform.GetChild(0).gameObject).onClick = ToRankList;
		#endregion
		
		
		#region 左侧按钮
		// Binds indices 0 through 10, so mainClickItem must hold at least 11 objects. Each
		// object's list position is later cast to My_Main_Page_MainItemEnum, so the list order
		// must follow that enum.
		for(int i = 0; i <= 10 ; i++)
		{
			UIEventListener.Get(mainClickItem[i]).onClick = MainItemClick;
		}

		
		#endregion

		// Only read when the caller supplies the key; the cast unboxes the value, so anything
		// other than a bool stored there throws.
		bool openMessageCenter = false;
		if(data != null && data.ContainsKey("openMessageCenter"))
		{
			openMessageCenter = (bool)data["openMessageCenter"];
		}
		
		if(openMessageCenter)
		{
			YXFrame.Instanse().ShowMsgCenter();
		}

		// Invoke finds the method by its name string, so renaming RequestInterface means changing
		// this string too.
		Invoke("RequestInterface", 0.02f);
	}

	void FaceClick(GameObject faceObject)
	{
        string pageName = "Mine1.0/MineInfo";
        YXFrame.Instanse().ToPage(pageName, null, false, false);
	}
	#endregion

	void RequestInterface()
	{
		// GotoQianbaoSuccCallback and GetMessSuccessCallBack each hide the loading view;
		// SuccCallback does not.
		YXFrame.Instanse ().ShowLoading ("加载中");
		Http.Post<MyIndexModel>("", "my/myIndex.do", null, SuccCallback, FailCallback, ErrCallback);
		Http.Post<GotoQianbaoModel>("", "purse.do", null, GotoQianbaoSuccCallback, FailCallback, ErrCallback);
		GetMess ();
	}

	void GetMess(){
		Dictionary <string, object> param = new Dictionary <string, object>();
		param.Add ("personId", UserAccountInformation.id);
        param.Add("osType", 0);

		// The request carries the current user's id taken from UserAccountInformation.
		Http.Post<MessageModel>("", "messageCenter/getMess.do", param, GetMessSuccessCallBack, FailCallback, ErrCallback);
		YXFrame.Instanse().ShowLoading();
	}

	void GetMessSuccessCallBack(MessageModel result){
		YXFrame.Instanse ().HideLoading ();
		if (result.rows != null) {
			// Rows are handed over from last to first: for rows A, B, C the calls go C, B, A.
			for (int i = (result.rows.Count - 1); i >= 0; i--) {
				MessageController.Instance ().AddMessageInNative (result.rows [i]);
			}
		}

        topMsgBtn.GetComponent<TopBtnMessage>().ResetMsgState();
	}

	/// <summary>
	/// Stays null until purse.do answers with result 1. While it is null, the wallet menu item
	/// shows a message box instead of opening a page.
	/// </summary>
	GotoQianbaoModel qianbaoData;
	void GotoQianbaoSuccCallback(GotoQianbaoModel result)
	{
		YXFrame.Instanse().HideLoading();
		
		// A reply whose result is not 1 leaves any earlier wallet data in place.
		if(result.result != 1)
			return;
		qianbaoData = result;
	}

	void SuccCallback(MyIndexModel result)
	{
		// Only MissingReferenceException is caught, which Unity throws when a destroyed object
		// such as a label is used; other exceptions still propagate.
		try
		{
			if (result.result != 1)
				return;
			numLabels [0].text = result.fansCount.ToString();
			numLabels [1].text = result.attentionCount.ToString();

			// Divides by 1000 and then 3600, treating the time as milliseconds and turning it into
			// hours before GetLv. For example, 7,200,000 gives 2.
			numLabels[2].text = ObletroTool.GetLv((int)(result.step.time/1000/3600)).ToString();
		
			// Shows "0" when there is no last entry or its rank is null.
			string rank = "0";
			if (result.last != null && result.last.rank != null) 
			{
					rank = result.last.rank.ToString();
			}
			numLabels[3].text = rank;
		}
		catch( MissingReferenceException ex)
		{
			Debug.LogWarning(ex.Message);
		}
	}
	
	
	void KongjianYulan(GameObject obj)
	{
		YXFrame.Instanse().ToPage("Mine/MySpace", null, false, false);
	}
	
	void ExitAccount(GameObject obj)
	{
		ObletroTool.ExitAccount();
	}
	
	void NumberClick(GameObject obj)
	{
        string pageName = "Mine2.0/MineFans";
		Dictionary <string, object> param = new Dictionary<string, object>();
		// The first counter's child sends type 0; any other sender, which here can only be the
		// second counter, sends type 1.
		if(obj.Equals(numLabels[0].gameObject.transform.GetChild(0).gameObject))
		{
			param.Add("type", 0);
		}
		else
		{
			param.Add("type", 1);
		}
		YXFrame.Instanse().ToPage(pageName, param);
	}
	
	void MainItemClick(GameObject obj)
	{
		// The clicked object's position in mainClickItem becomes the enum value. A position with
		// no matching case leaves pageName null, so nothing opens.
		My_Main_Page_MainItemEnum t = (My_Main_Page_MainItemEnum)mainClickItem.IndexOf(obj);
		
		string pageName = null;
		Dictionary<string, object> param = null;
		
		switch(t)
		{
		case My_Main_Page_MainItemEnum.Myinfo:
			pageName = "Mine1.0/MineInfo";
			break;
		case My_Main_Page_MainItemEnum.Myphoto:
            pageName = "Mine2.0/MineAlbum";
			param = new Dictionary<string, object>();
			param.Add("personId", UserAccountInformation.id);
			break;
		case My_Main_Page_MainItemEnum.ChengzhangJilu:
			param = new Dictionary<string, object>();
			string hostAndwp = Http.Instance().hostAndwp;
			if(!hostAndwp.StartsWith ("http://"))
			{
				hostAndwp = "http://" + hostAndwp; 
			}
			param.Add("url", hostAndwp + "growUp.do?personId=" + UserAccountInformation.id);
			param.Add("title", "成长记录");
			pageName = "WebPage";
			break;
		case My_Main_Page_MainItemEnum.MyOrg:
		case My_Main_Page_MainItemEnum.MyKechen:
		case My_Main_Page_MainItemEnum.MyTehuiKechen:
			pageName = "My_Org_Tiyan_KechenPage";
			param = new Dictionary<string, object>();
			param.Add("id", UserAccountInformation.id);
			// The page type is the item's enum value minus 5, so these three items depend on both
			// enums keeping values that line up after that shift.
			param.Add("pageType", (My_Org_Tiyan_Kechen_Page_PageTypeEnum)((int)t - 5));
			param.Add("from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Mine);
			break;
		case My_Main_Page_MainItemEnum.MyHuodong:
			pageName = "My_activity";
			break;
		case My_Main_Page_MainItemEnum.MyDingdan:
			pageName = "Mine/MyConsume";
			break;
		case My_Main_Page_MainItemEnum.MyPinlun:
			pageName = "Mine/MyComment";
			break;
		case My_Main_Page_MainItemEnum.MimaXiugai:
			// QQ and WeChat logins get a message box and no navigation.
			if(UserAccountInformation.loginType == LOGIN_TYPE.QQLogin ||
			   UserAccountInformation.loginType == LOGIN_TYPE.WXLogin)
			{
				YXFrame.Instanse().ShowMsgBox("第三方登录不能修改密码");
			}
			else
			{
				pageName = "Mine/ChangePassword";
			}
			break;
		case My_Main_Page_MainItemEnum.MyQianbao:
			if(qianbaoData == null)
			{
				YXFrame.Instanse().ShowMsgBox("未获取到钱包相关数据");
				return;
			}
			// pin picks the target: 0 opens the wallet page, 1 the pay password page with PageType
			// 3, 2 and 4 the phone check with PageType 0, and 3 the phone binding page. Any other
			// value leaves pageName null.
			if(qianbaoData.pin == 0)
			{
				pageName = "My_QianbaoPage";
			}else if(qianbaoData.pin == 1){
				pageName = "Wallet/PayPasswordPage";
				param = new Dictionary<string, object>();
				param.Add("phoneNum", qianbaoData.phone);
				param.Add("PageType", 3);
			}else if(qianbaoData.pin == 2){
				pageName = "Wallet/VerificationPhone";
				param = new Dictionary<string, object>();
				param.Add("PageType", 0);
				param.Add("phoneNum", qianbaoData.phone);
			}
			else if(qianbaoData.pin == 3){		//跳转到绑定手机页
				pageName = "Wallet/WrappingPhone";
			}
			else if(qianbaoData.pin == 4){		//跳转到修改密码页 用户输入验证码 之前绑定的
				pageName = "Wallet/VerificationPhone";
				param = new Dictionary<string, object>();
				param.Add("PageType", 0);
				param.Add("phoneNum", qianbaoData.phone);
			}
			break;
		default:

			break;
		}
		
		// A null pageName means the chosen case stays on this page.
		if(pageName != null)
		{
			YXFrame.Instanse().ToPage(pageName, param);
		}
	}

	void ToRankList(GameObject go)
	{
		YXFrame.Instanse ().ToPage ("Mine/RankList");
	}
	
	/// <summary>
	/// Each key in the list reloads one part. "purse.do" also refetches messages, and every
	/// "/refresh" key only refetches messages. When several keys match, GetMess is sent once for
	/// each. A null list refreshes only the name.
	/// </summary>
	public override void UpdateInterface(List<string> list = null)
	{
		labelName.text = UserAccountInformation.name;
		if(list != null && list.Contains("my/myIndex.do"))
		{
			Http.Post<MyIndexModel>("", "my/myIndex.do", null, _SuccCallback, FailCallback, ErrCallback);
		}
		if(list != null && list.Contains("purse.do"))
		{
			YXFrame.Instanse().ShowLoading();
			Http.Post<GotoQianbaoModel>("", "purse.do", null, GotoQianbaoSuccCallback, FailCallback, ErrCallback);
			GetMess();
		}
		if(list != null && list.Contains("message")){
			YXFrame.Instanse().ShowLoading();
			GetMess();
		}
		if(list != null && list.Contains("Consume/refresh")){
			Debug.Log("Consume/refresh---------------------");
			YXFrame.Instanse().ShowLoading();
			GetMess();
		}
		if(list != null && list.Contains("MyComment/refresh")){
			Debug.Log("MyComment/refresh---------------------");
			YXFrame.Instanse().ShowLoading();
			GetMess();
		}
		if(list != null && list.Contains("TeHuiKeCheng/refresh")){
			Debug.Log("TeHuiKeCheng/refresh---------------------");
			YXFrame.Instanse().ShowLoading();
			GetMess();
		}
		if(list != null && list.Contains("My_Acticity/refresh")){
			Debug.Log("My_Acticity/refresh---------------------");
			YXFrame.Instanse().ShowLoading();
			GetMess();
		}

	}

	/// <summary>
	/// Updates only the fans and attention counters; the level and rank labels keep their earlier
	/// values.
	/// </summary>
	void _SuccCallback(MyIndexModel result)
	{
		if (result.result != 1)
			return;
		numLabels [0].text = result.fansCount.ToString();
		numLabels [1].text = result.attentionCount.ToString();
	}

	/// <summary>
	/// Replaces the avatar texture with the one passed in.
	/// </summary>
	public override void UpdatePlayerFaceTexture (Texture t)
	{
		face.mainTexture = t;
	}
}
