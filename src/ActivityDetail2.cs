/*
 * Shows one activity's detail page. PreOpen stores the activity id, keeps the page nearly
 * transparent and schedules DoHttpPost, which requests the detail and the related-activity list in
 * parallel. The detail callback fills the labels, builds the top and bottom bars and stores
 * resultInfo and end before it requests role.do. UserAuthorSucessCallBack then reads both fields
 * to choose the bottom button's text and state, and it fills BottomBtnJumpPath and JumpPathDic for
 * ApplyBtnClick. In one state it chains a pay.do request, and that callback fills the same two
 * fields. UpdateInterface and OnEnable repeat the role request when the page is shown again, and
 * BeforeClose returns the keys the previous page should refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// 活动详情
/// </summary>
public class ActivityDetail2 : YXPage {
	/// <summary>
	/// 活动图片
	/// </summary>
	public UITexture img;
	/// <summary>
	/// 主办方LOGO和机构名称背景
	/// </summary>
	public UITexture imgs;
	/// <summary>
	/// 活动名称
	/// </summary>
	public UILabel actName;
	/// <summary>
	/// 主办方名称
	/// </summary>
	public UILabel orgName;
	/// <summary>
	/// 活动地址
	/// </summary>
	public UILabel address;
	/// <summary>
	/// 价格
	/// </summary>
	public UILabel price;
	/// <summary>
	/// 活动形式
	/// </summary>
	public UILabel applyState;
	/// <summary>
	/// 适合年龄
	/// </summary>
	public UILabel actYear;
	/// <summary>
	/// 点击人数
	/// </summary>
	public UILabel clickNum;
	/// <summary>
	/// 分享次数
	/// </summary>
	public UILabel shareNum;
	/// <summary>
	/// 收藏次数
	/// </summary>
	public UILabel collectionNum;
	/// <summary>
	/// 消息提示
	/// </summary>
	public GameObject dian;
	/// <summary>
	/// 时间预制体
	/// </summary>
	public GameObject timePrefab;
	/// <summary>
	/// 类似活动预制体
	/// </summary>
	public GameObject similarActPrefab;
	/// <summary>
	/// 投票
	/// </summary>
	public GameObject Vote;
	/// <summary>
	/// 电话
	/// </summary>
	public GameObject tel;
	/// <summary>
	/// 底部活动详情
	/// </summary>
	public UISprite activityInfo;
	/// <summary>
	/// 图文详情
	/// </summary>
	public GameObject picAndTex;
	/// <summary>
	/// 图文详情标题
	/// </summary>
	public GameObject picAndTexTitle;
	/// <summary>
	/// 相似活动推荐
	/// </summary>
	public UISprite similarRecommend;
	/// <summary>
	/// 电话号码
	/// </summary>
	private string telNum;
	/// <summary>
	/// 打开地图坐标
	/// </summary>
	private string openMapParam;
	/// <summary>
	/// 底栏按钮跳转路径
	/// </summary>
	private string BottomBtnJumpPath;
	/// <summary>
	/// 底板按钮跳转时附带的参数
	/// </summary>
	private Dictionary<string, object> JumpPathDic;
	/// <summary>
	/// 是否结束
	/// </summary>
	private int end;
	/// <summary>
	/// 活动id
	/// </summary>
	private long actId;
	/// <summary>
	/// http请求次数
	/// </summary>
	private int httpCount;
	/// <summary>
	/// 活动类型
	/// </summary>
	private int workType;
	/// <summary>
	/// 顶部分享组件
	/// </summary>
	private TopShare topShare;
	/// <summary>
	/// 顶部收藏组件
	/// </summary>
	private CollectionTopBar collectionTopBar;
	/// <summary>
	/// 底部按钮组件
	/// </summary>
	private ActivityDetailsBottom actDetailsBottom;
	/// <summary>
	/// 活动详情对象
	/// </summary>
	private ActivityDetailsModel resultInfo;
	/// <summary>
	/// 权限对象
	/// </summary>
	private UserAuthorityModel userAutInfo { get; set; }
	/// <summary>
	/// 活动时间对应表
	/// </summary>
	private Dictionary<int, string> timeDic;
	/// <summary>
	/// 需要刷新首页
	/// </summary>
	private bool needReash = false;
	/// <summary>
	/// 支付订单
	/// </summary>
	private string sn;
	/// <summary>
	/// 返回上一级时需要刷新的页面
	/// </summary>
	private List<string> listReash;
	/// <summary>
	/// 页面控件
	/// </summary>
	private UIWidget widget;
	/// <summary>
	/// 活动详情信息,及类似推荐,详情底栏
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public override bool PreOpen(Dictionary<string, object> data = null) {
		// The caller must pass an "id" entry boxed as a long, because this unboxing cast accepts
		// no other numeric type.
		if (data["id"] != null) {
			this.actId = (long)data["id"];
		}
		this.listReash = new List<string> ();

		AddTopBarChild ("TopBtnBack");
		this.widget = GetComponent<UIWidget>();
		// The page stays almost invisible until ActDetailsSucessCallBack sets alpha to 1, so empty
		// labels are never seen.
		widget.alpha = 0.01f;
		httpCount = 0;
		JumpPathDic = new Dictionary<string, object>();
		Invoke("DoHttpPost", 0.2f);
		// Maps a zero-based time-slot index to its stage prefix. Only indexes 0 to 9 exist, which
		// bounds how many slots SetTimeDate can label.
		timeDic = new Dictionary<int, string>();
		timeDic.Add(0, "第一阶段    ");
		timeDic.Add(1, "第二阶段    ");
		timeDic.Add(2, "第三阶段    ");
		timeDic.Add(3, "第四阶段    ");
		timeDic.Add(4, "第五阶段    ");
		timeDic.Add(5, "第六阶段    ");
		timeDic.Add(6, "第七阶段    ");
		timeDic.Add(7, "第八阶段    ");
		timeDic.Add(8, "第九阶段    ");
		timeDic.Add(9, "第十阶段    ");
		return base.PreOpen (data);
	}
	/// <summary>
	/// 详情数据,及类似推荐,详情底栏
	/// </summary>
	private void DoHttpPost() {
		// Both requests below share this one parameter dictionary with the single activityId
		// entry.
		Dictionary<string,object> param = new Dictionary<string, object>();
		param.Add("activityId", this.actId);
		// The loading indicator shown here is hidden only in UserAuthorSucessCallBack, which runs
		// after the role.do request that the detail callback sends.
		YXFrame.Instanse().ShowLoading();
		// The two posts run at the same time, so either callback may arrive first. Each one
		// increments httpCount.
		Http.Post<ActivityDetailsModel>(string.Empty, "activity/v2/listInfo.do", param, ActDetailsSucessCallBack, FailCallback, ErrCallback, false, null, 0.3f, this);
		Http.Post<SimilaActrivityModel>(string.Empty, "activity/listRelation.do", param, SimilaActSucessCallBack, FailCallback, ErrCallback, false, null, 0.3f, this);
	}
	/// <summary>
	/// 活动详情数据页面加载和界面组件赋值
	/// </summary>
	/// <param name="result">Result.</param>
	void ActDetailsSucessCallBack(ActivityDetailsModel result) {
		// Once the page is closing, the response is dropped so that no UI is built on a page that
		// is going away.
		if (willBeClose == true) {
			return;
		}
		widget.alpha = 1f;
		AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("活动详情");
		// The CollectionTopBar component sits on the first child of the added bar, so the code
		// hides or shows that child's parent as a whole.
		this.collectionTopBar = AddTopBarChild("CollectionTopBar").transform.GetChild(0).GetComponent<CollectionTopBar>();

		if(!UserAccountInformation.isLogin){
			collectionTopBar.transform.parent.gameObject.SetActive(false);
		}
		this.topShare = AddTopBarChild("TopShare").GetComponentInChildren<TopShare>();

		httpCount++;
		// Type 5 gets no bottom bar and its panel anchor is reset instead. actDetailsBottom then
		// stays null, which is why every later use checks it.
		if(result.type != 5){
			this.actDetailsBottom = AddBottomBarChild("ActivityDetailsBottom").
					GetComponent<ActivityDetailsBottom>();
		}else{
			//公开课去掉底栏
			base.transform.parent.parent.GetComponent<UIPanel>().bottomAnchor.Set(0f,0);
		}
		resultInfo = result;
		////是否结束
		this.end = result.end.Value;
		////是否显示底部按钮
		Dictionary<string, object> paramTwo = new Dictionary<string, object>();
		paramTwo.Add("activityId", this.actId);
		////请求权限
		Http.Post<UserAuthorityModel>(string.Empty, "activity/role.do", paramTwo, UserAuthorSucessCallBack, FailCallback, ErrCallback, false);

		// The badge is shown only for a non-null, non-zero count of news items.
		if (result.news.HasValue && result.news != 0) {
			dian.SetActive(true);
			dian.transform.FindChild("newcount").GetComponent<UILabel>().text = result.news + "";
		}
		if (result.actContact != null) {
			telNum = result.actContact;
		}

		UIEventListener.Get(tel).onClick = TelClick;
		if (result.title != null) {
			topShare.contentText = result.title + "快来参加吧~";
			topShare.title = "居然还可以带孩子这么玩儿，赶紧点开看看～";
			topShare.actId = actId;
			// The share link is built from the configured host settings and the activity id.
			topShare.url = string.Format("http://{0}:{1}/{2}/wechat.do?page=activity/actdetail&activityId={3}",
				DownloadText.ipSettings.wi, DownloadText.ipSettings.wp, DownloadText.ipSettings.wn, actId);
			ObletroTool.SetLabelText(actName, result.title, false);
		}
		if (collectionTopBar != null && collectionTopBar.gameObject.activeInHierarchy)
			collectionTopBar.ShowCollectState (actId, result.colState.GetValueOrDefault() == 1 ); //收藏按钮
		if (result.detailUrl != null) {
			if (picAndTex != null){
				UIEventListener.Get (picAndTex).onClick = PicAndTexClick;
			}
			if(picAndTexTitle != null){
				UIEventListener.Get (picAndTexTitle).onClick = PicAndTexClick;
			}
		}
		//时间段
		if (result.timeList != null && result.timeList.Count > 0) {
			SetTimeList(result.timeList);
		}
		if (result.actName != null) {
			ObletroTool.SetLabelText(orgName, result.actName,false, 14);
		}
		string a = string.Empty;
		if (result.address != null && result.address != string.Empty) {
			a = result.address;
			// Addresses longer than 12 characters are cut. For example, a 15-character address
			// shows its first 12 characters followed by "...".
			if (a.Length > 12) {
				address.text = a.Substring(0, 12) + "...";
			} else { 
				address.text = a;
			}
		}
		// The map opens only when both coordinates are present and non-zero. openMapParam takes
		// the form "latitude,longitude,title".
		if (result.latitude != null && result.longitude != null && result.latitude != 0 && result.longitude != 0) {
			openMapParam = result.latitude + "," + result.longitude + "," + result.title;
			UIEventListener.Get(address.gameObject).onClick = ShowMap;
		}
		// A missing amount is shown as "0元".
		if (result.amount != null) {
			price.text = result.amount + "元";
		} else {
			price.text = "0元";
		}
		if (result.phase != null) {
			applyState.text = result.phase;
		}
		if (result.minAge != null && result.maxAge != null) {
			actYear.text = result.minAge.ToString() + "-" + result.maxAge.ToString()+"岁";
		}
		if (result.click != null) {
			clickNum.text = result.click.ToString();
		}
		if (result.share != null) {
			shareNum.text = result.share.ToString();
		}
		if (result.collect != null) {
			collectionNum.text = result.collect.ToString();
		}
		if (result.img != null) {
			// The images download in coroutines, so the rest of the page is filled without waiting
			// for them.
			StartCoroutine (DownLoadPic.GetImg (result.img, img, null, null, null, 0.6f));
		}
		if (result.imgs != null) {
			StartCoroutine (DownLoadPic.GetImg (result.imgs, imgs, null, null, null, 0.6f));
		}
	}
	/// <summary>
	/// 时间轴
	/// </summary>
	/// <param name="list">List.</param>
	void SetTimeList(List<TimeList> list) {
		// The first slot reuses the template object itself. Every later slot is a clone placed
		// under the same parent.
		GameObject tempGO ;
		for (int i = 0; i < list.Count; i++) {
			if (i == 0) {
				tempGO = timePrefab;
			} else { 
				// Each clone stays inactive while it is placed 36 units below the template per
				// index. For example, index 2 sits at the template's y minus 72.
				tempGO = NGUITools.AddChild(timePrefab.transform.parent.gameObject, timePrefab);
				tempGO.SetActive(false);
				Vector3 temp = tempGO.transform.localPosition;
				temp.x = timePrefab.transform.localPosition.x;
				temp.y = timePrefab.transform.localPosition.y - 36 * i;
				tempGO.transform.localPosition = temp;
				tempGO.SetActive(true);
			}
			//底板跟随最后一个时间
			if (i == list.Count - 1) {
				// The info backdrop's bottom edge is anchored 27 units below the last slot.
				// Toggling enabled forces NGUI to apply the new anchor.
				activityInfo.bottomAnchor.target = tempGO.transform;
				activityInfo.bottomAnchor.Set(0, -27);
				activityInfo.ResetAnchors();
				activityInfo.enabled = false;
				activityInfo.enabled = true;
			}
			// Start and end go through TimeUtil and are shown as "yyyy.MM.dd～yyyy.MM.dd".
			DateTime D1 = TimeUtil.GetDateTime ((long)list [i].start);
			DateTime D2 = TimeUtil.GetDateTime ((long)list [i].end);
			SetTimeDate(tempGO, list[i].name, D1.ToString ("yyyy.MM.dd") + "～" + D2.ToString ("yyyy.MM.dd"), i);

		}
	}
	/// <summary>
	/// 设置时间段
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="msg">Message.</param>
	/// <param name="time">Time.</param>
	/// <param name="i">The index.</param>
	void SetTimeDate(GameObject obj, string msg, string time, int i) {
		// The label reads as the stage prefix for index i, then the slot name, then " :".
		obj.GetComponent<UILabel>().text = timeDic[i] + msg + " :";
		obj.transform.FindChild("time").GetComponent<UILabel>().text = time;
		obj.transform.FindChild("time").gameObject.SetActive(true);
	}
	/// <summary>
	/// 图文详情
	/// </summary>
	/// <param name="go">Go.</param>
	void PicAndTexClick(GameObject go){
        Dictionary<string, object> para = new Dictionary<string, object>();
        // The handler is only registered once detailUrl is non-null, so resultInfo is already set
        // when this runs.
        para.Add("url", "http://" + Http.Instance().hostAndwp + resultInfo.detailUrl);
        para.Add("title", "图文详情");
        YXFrame.Instanse().ToPage("WebPage", para, true, true);	
	}
	/// <summary>
	/// 类似活动推荐
	/// </summary>
	/// <param name="result">Result.</param>
	void SimilaActSucessCallBack(SimilaActrivityModel result) {
		if (willBeClose == true) {
			return;
		}

		httpCount++;
		// With no related activities, only the section's backdrop sprite is disabled and the
		// template is left as it is.
		if (result.rows.Count == 0) {
			similarRecommend.gameObject.GetComponent<UISprite> ().enabled = false; 
			return;
		}
		if (result.rows != null && result.rows.Count > 0) {
			if (similarActPrefab != null) {
				similarActPrefab.SetActive(true);
			}
			GameObject tempGO = null;
			// The first row reuses the template. Later clones are placed at an absolute y of -228
			// per index, for example -456 at index 2, and not relative to the template.
			for (int i = 0; i < result.rows.Count; i++) {
				if (i == 0) {
					tempGO = similarActPrefab;
				} else {
					if (similarActPrefab.transform.parent.gameObject != null) {
						tempGO = NGUITools.AddChild(similarActPrefab.transform.parent.gameObject, similarActPrefab);
						Vector3 temp = tempGO.transform.localPosition;
						temp.x = similarActPrefab.transform.localPosition.x;
						temp.y = -228 * i;
						tempGO.transform.localPosition = temp;
					}
				}
				if (tempGO != null) {
					tempGO.GetComponent<SimilarActItemInfo>().SetItemDate(result.rows[i]);
				}
				//底板跟随最后一个时间
				if (i == result.rows.Count - 1) {
					// The recommendation backdrop stretches to the last row. The enabled toggle
					// makes NGUI redo the layout.
					similarRecommend.bottomAnchor.target = tempGO.transform;
					similarRecommend.bottomAnchor.Set(0, 0);
					similarRecommend.ResetAnchors();
					similarRecommend.enabled = false;
					similarRecommend.enabled = true;
				}

			}
		}
	}
	/// <summary>
	/// 权限数据
	/// </summary>
	/// <param name="result">Result.</param>
	void UserAuthorSucessCallBack (UserAuthorityModel result) {
		YXFrame.Instanse ().HideLoading();
        userAutInfo = result;
		// Each answer may follow an earlier one from UpdateInterface or GetColStateSucessCallBack.
		// Clearing first keeps Dictionary.Add from failing on keys that are already present.
		JumpPathDic.Clear();
		if (result.workType != null) {
			this.workType = (int)result.workType;
		}
		// A vote value of 0 makes the Vote button clickable. Any other value dims it to alpha 160
		// and turns off its collider.
		if (result.vote == 0 && Vote != null) {
			UIEventListener.Get(Vote).onClick = VoteBtnClick;
		} else if(Vote != null) {
			Vote.GetComponent<UISprite>().color = new Color32(255, 255, 255, 160);
			Vote.GetComponent<BoxCollider>().enabled = false;
		}
        // The checks run in priority order: ended, full, null regState, then each registration
        // state. Each early return leaves the jump data empty.
        if (end == 0 ) {
			if(actDetailsBottom != null){
				actDetailsBottom.SetBtnEnable (false, "已结束");
			}
			return;
		}
		// When reg and regLimit are both 0, the button is disabled with the "full" text.
		if (result.reg == 0 && result.regLimit == 0) {
			if (actDetailsBottom != null) {
				actDetailsBottom.SetBtnEnable(false, "报名人数已满");
			}
			return;
		}
		#region 如果登录超时
		// A null regState is treated as an expired session. The login flag and HTTP session are
		// cleared, and the button stays enabled so that ApplyBtnClick sends the user to login.
		if (result.regState == null) {			
			UserAccountInformation.isLogin = false;
			Http._session = null;
			if (actDetailsBottom != null) {
				actDetailsBottom.SetBtnEnable (true, "我要报名", ApplyBtnClick);
			}
			return;
		}
		#endregion
		// With regState 0, reg 0 opens sign-up. The work and pay flags choose the applyState and
		// its parameters: both 0 gives Both, only work 0 gives Work, only pay 0 gives Pay, and
		// otherwise Neither.
		if (result.regState == 0 ) {
			if (result.reg == 0) {
				BottomBtnJumpPath = "Activity/ActivitySignUp/ActivitySignUp";
                if (resultInfo.regFieldCustom != null) {
					JumpPathDic.Add("regFieldCustom", resultInfo.regFieldCustom);
                }
                if (result.work == 0 && result.pay == 0) {
                    JumpPathDic.Add("applyState", ApplyStateEnum.Both);
                    JumpPathDic.Add("title", resultInfo.title);
                    JumpPathDic.Add("amount", resultInfo.amount);
                    JumpPathDic.Add("activityId", actId);
                    if (result.uploaded != null) {
						JumpPathDic.Add("uploaded", result.uploaded);
					} else {
						JumpPathDic.Add("uploaded", 0);
					}
                    JumpPathDic.Add("regField", resultInfo.regField);
                    JumpPathDic.Add("type", userAutInfo.workType);
                    JumpPathDic.Add("num", userAutInfo.workNum);
					JumpPathDic.Add("isExportOrg", resultInfo.exportOrg);
                } else if (result.work == 0) {
                    JumpPathDic.Add("type", userAutInfo.workType);
                    JumpPathDic.Add("num", userAutInfo.workNum);
                    JumpPathDic.Add("applyState", ApplyStateEnum.Work);
                    JumpPathDic.Add("activityId", actId);
					JumpPathDic.Add("regField", resultInfo.regField);
					JumpPathDic.Add("isExportOrg", resultInfo.exportOrg);
                } else if (result.pay == 0) {
					JumpPathDic.Add("applyState", ApplyStateEnum.Pay);
					JumpPathDic.Add("title", resultInfo.title);
					JumpPathDic.Add("activityId", actId);
					JumpPathDic.Add("amount", resultInfo.amount);
					JumpPathDic.Add("regField", resultInfo.regField);
					JumpPathDic.Add("isExportOrg", resultInfo.exportOrg);
                } else {
                    JumpPathDic.Add("applyState", ApplyStateEnum.Neither);
                    JumpPathDic.Add("activityId", actId);
					JumpPathDic.Add("regField", resultInfo.regField);
					JumpPathDic.Add("isExportOrg", resultInfo.exportOrg);
                }
				if (actDetailsBottom != null) {
					actDetailsBottom.SetBtnEnable(true, "我要报名", ApplyBtnClick);
				}
			} else {
				if (actDetailsBottom != null) {
					actDetailsBottom.SetBtnEnable(false, "活动进行中");
				}
			}
		} else if (result.regState == 1) {
			// With regState 1, an order number is requested from pay.do. Work and pay both 0 route
			// to the upload-and-pay callback, and pay 0 alone routes to the pay callback. Any
			// other combination leaves the button as it was.
			if (result.work == 0 && result.pay == 0) {
				//上传作品并支付
				Dictionary<string, object> paramJobAndPay = new Dictionary<string, object>();
				paramJobAndPay.Add("activityId", actId);
				Http.Post<ActivitySnModel>(string.Empty, "activity/pay.do", paramJobAndPay, ActWorkSnCallBack, FailCallback, ErrCallback, false);
			} else if (result.pay == 0) {
				//支付
				Dictionary<string, object> paramPay = new Dictionary<string, object>();
				paramPay.Add("activityId", actId);
				Http.Post<ActivitySnModel>(string.Empty, "activity/pay.do", paramPay, ActPaySnCallBack, FailCallback, ErrCallback, false);
			}
		} else if(result.regState == 2) {
			// With regState 2 and work 0, the button opens the upload page. Any other work value
			// shows a disabled "in progress" text.
			if (result.work == 0) {
				BottomBtnJumpPath = "Activity/ActivitySignUp/UploadWork";
				JumpPathDic.Add("applyState", ApplyStateEnum.Work);
				JumpPathDic.Add("activityId", actId);
				JumpPathDic.Add("type", userAutInfo.workType);
				JumpPathDic.Add("num", userAutInfo.workNum);
				if (actDetailsBottom != null) {
					actDetailsBottom.SetBtnEnable(true, "上传作品", ApplyBtnClick);
				}
			} else {
				if (actDetailsBottom != null) {
					actDetailsBottom.SetBtnEnable(false, "活动参与中");
				}
			}
		}
	}
	/// <summary>
	/// 支付订单号数据
    /// </summary>
	/// <param name="result">Result.</param>
	void ActPaySnCallBack(ActivitySnModel result) {
		// sn is overwritten only by a non-null value, so a number from an earlier response stays
		// in use if this one lacks it.
		if(result.sn != null) {
            sn = result.sn;
		}
		if (sn != null) {
			// The order page receives the order number, the price, the balance and the consume id.
			// No jump path is set when no sn is known.
			BottomBtnJumpPath = "Payment/OrderInfo";
		    JumpPathDic.Add("sn", sn);
            JumpPathDic.Add("title", resultInfo.title);
            JumpPathDic.Add("amount", resultInfo.amount);
            JumpPathDic.Add("backToPage", 1);
			JumpPathDic.Add("activityId", actId);
			JumpPathDic.Add("balanceAmount", result.balance);
			JumpPathDic.Add("consumeId", result.id);
			if (actDetailsBottom != null) {
				actDetailsBottom.SetBtnEnable(true, "立即支付", ApplyBtnClick);
			}
		}
    }
   	/// <summary>
	/// 上传作品数据
	/// </summary>
	/// <param name="result">Result.</param>
	void ActWorkSnCallBack(ActivitySnModel result) {
		if(result.sn != null) {
			sn = result.sn;
		}
		if (sn != null) {
			// This path works like ActPaySnCallBack but leads to the upload page with applyState
			// Both, carrying the work type, count and upload data.
			BottomBtnJumpPath = "Activity/ActivitySignUp/UploadWork";
			JumpPathDic.Add("sn", sn);
			JumpPathDic.Add("title", resultInfo.title);
			JumpPathDic.Add("amount", resultInfo.amount);
			JumpPathDic.Add("activityId", actId);
			JumpPathDic.Add("type", userAutInfo.workType);
			JumpPathDic.Add("uploaded", userAutInfo.uploaded);
			JumpPathDic.Add("num", userAutInfo.workNum);
			JumpPathDic.Add("applyState", ApplyStateEnum.Both);
			JumpPathDic.Add("balanceAmount", result.balance);
			JumpPathDic.Add("consumeId", result.id);
			if (actDetailsBottom != null) {
				actDetailsBottom.SetBtnEnable(true, "上传并支付", ApplyBtnClick);
			}
		}
	}
    /// <summary>
	/// 底部按钮点击
    /// </summary>
    /// <param name="go">Go.</param>
	void ApplyBtnClick(GameObject go){
		// The box is disabled first and re-enabled only on the logged-in path. When logged out, it
		// stays off while the login page opens.
		actDetailsBottom.EnableBox(false);
		if (UserAccountInformation.isLogin) {
			actDetailsBottom.EnableBox(true);
			PageJump.ToPage(BottomBtnJumpPath, JumpPathDic);
		} else {
			YXFrame.Instanse().ShowMsgBox("请先登录");
			actDetailsBottom.EnableBox(false);
			ObletroTool.ShowLoginpage();
		}
    }
    /// <summary>
	/// 底部投票点击
    /// </summary>
    /// <param name="go">Go.</param>
	void VoteBtnClick(GameObject go){
		// Voting passes only the activity id to VotePage and needs a logged-in user.
		if (UserAccountInformation.isLogin) {
			Dictionary<string,object> para = new Dictionary<string, object>();
			para.Add("id", actId);
			PageJump.ToPage("VotePage", para);
		} else {
			YXFrame.Instanse().ShowMsgBox("请先登录");
			ObletroTool.ShowLoginpage();
		}
    }
	/// <summary>
	/// 页面跳转
	/// </summary>
	/// <param name="go"></param>
    public void PubilcPageJump(GameObject go) {
        // The clicked object's name picks the target page. Any unlisted name does nothing, because
        // path stays null.
        string path = null;
        Dictionary<string, object> para = new Dictionary<string, object>();
        para.Add("activityId", actId);
        switch (go.name) {
            case "news":
                // Opening the news page resets and hides the unread badge.
                dian.transform.FindChild("newcount").GetComponent<UILabel>().text = "0";
                dian.SetActive(false);
                path = "Activity/ActivityTimer/ActivityTimerShaft";
                break;
            case "comment":
                path = "Activity/PinLunPage";
                break;
            case "joinUser":
                path = "Activity/ParticipantUser";
                break;
            case "orgName":
                para.Add("actId", resultInfo.actId);
                path = "Org/OrgDetail2.0/SponsorDetail";
                break;
            case "works":
                para.Add("workType", workType);
                path = "Activity_ZuopinPage";
                break;
            default:
                break;
        }
        if (path != null) {
            PageJump.ToPage(path, para);
        }
    }
	/// <summary>
	/// 查看地图
	/// </summary>
	/// <param name="go">Go.</param>
	void ShowMap(GameObject go){
		// The native map call is delayed by 0.2 seconds through Invoke.
		Invoke("MapInvoking",0.2f);
	}
	/// <summary>
	/// 打开地图
	/// </summary>
	void MapInvoking(){
		// openMapParam is set only when valid coordinates arrived, so without them clicks do
		// nothing.
		if (openMapParam != null && UIRootInit.rootInstance != null) {
			UIRootInit.rootInstance.CallAndroidFunction("openMap", openMapParam);
		}
    }
	/// <summary>
	/// 联系机构
	/// </summary>
	/// <param name="go">Go.</param>
	void TelClick(GameObject go){
		// Calling needs a login. An empty or missing number shows a message instead of dialing.
		if (UserAccountInformation.isLogin) {
			if (telNum != null && telNum != string.Empty) {
				UIRootInit.rootInstance.CallAndroidFunction("Phone", telNum);
			} else {
				YXFrame.Instanse().ShowMsgBox("暂无联系电话");
			}
		} else {
			YXFrame.Instanse().ShowMsgBox("请先登录");
			ObletroTool.ShowLoginpage();
		}
	}
	/// <summary>
	/// 刷新数据请求
	/// </summary>
	/// <param name="list"></param>
	public override void UpdateInterface(List<string> list) {
		// Child pages report keys on return. The payLog key is passed on to the previous page
		// through listReash.
		if (list != null && list.Contains("payLog/my.do")) {
			listReash.Add ("payLog/my.do");
		}
		if (list != null && (list.Contains ("activity/role.do") || list.Contains("showCollection"))) {
            // A user who has not registered has the file upload controller destroyed before the
            // role is fetched again.
            if (userAutInfo.regState == null || userAutInfo.regState == 0) {
                //用户还未报名时销毁文件上传控制器
                FileUploadController.Instanse().DestoryThis();
            }
			listReash.Add ("Orders/info.do");
			
			Dictionary<string,object> param = new Dictionary<string, object>();
			param.Add("activityId", actId);
			if (actDetailsBottom != null) {
				// The button stays disabled until the new role.do answer sets its real state.
				actDetailsBottom.SetBtnEnable (false, "我要报名");
			}
			Http.Post<UserAuthorityModel>(string.Empty, "activity/role.do", param, UserAuthorSucessCallBack, FailCallback, ErrCallback, false);
		}
	}
	protected override void OnEnable() {
		// After a login that happens while this page is hidden, the collection bar is shown again.
		// The detail is then fetched again for its colState, and the role follows in
		// GetColStateSucessCallBack.
		if (collectionTopBar != null  
		    && UserAccountInformation.isLogin
		    &&!collectionTopBar.gameObject.activeInHierarchy) {
			//激活收藏
			collectionTopBar.transform.parent.gameObject.SetActive (true);
			Dictionary<string, object> param = new Dictionary <string, object> (); 
			param. Add ("activityId", actId);
			if(actDetailsBottom!=null){
				actDetailsBottom.EnableBox (false);
			}
			Http.Post<ActivityDetailsModel> (string.Empty, "activity/v2/listInfo.do"
				, param, GetColStateSucessCallBack, FailCallback, ErrCallback, false);
		}
		else if (!UserAccountInformation.isLogin && actDetailsBottom != null) {
			// When the user is not logged in, the bottom box is made clickable again so that it
			// can lead to the login page.
			actDetailsBottom.EnableBox (true);
		}
		base.OnEnable();
	}
	public override List<string> BeforeClose () {
		// needReash is set only after a post-login refresh, and it asks the previous page to
		// refresh "showCollection".
		if(needReash){
			listReash.Add("showCollection");
		}
		// A changed collection state also asks for the collected-activities list to be refreshed.
		if (collectionTopBar != null && collectionTopBar.CollectStatedChanged() ) {
			listReash.Add("my/v2/colAct.do");
		}
		return listReash;
	}
	/// <summary>
	/// 请求是否进行报名状态
	/// </summary>
	/// <param name="result">Result.</param>
	void GetColStateSucessCallBack (ActivityDetailsModel result) {
		// After the collection icon is updated, role.do is requested again, because the button
		// state depends on the logged-in user.
		needReash = true;
		collectionTopBar.ShowCollectState (actId, result.colState.GetValueOrDefault() == 1 );
		Dictionary<string, object> param = new Dictionary <string, object> (); 
		param. Add ("activityId", actId);
		Http.Post<UserAuthorityModel> (string.Empty, "activity/role.do"
			, param, UserAuthorSucessCallBack, FailCallback, ErrCallback, false);
	}
}
