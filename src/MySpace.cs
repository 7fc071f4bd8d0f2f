/*
 * Shows a person's space page, either the logged-in user's or another user's. OnOpen picks whose
 * id to use and wires the click handlers. After a short delay, DoHttpPost fires five independent
 * requests: profile, course, discounted course, activity and organization. Each success callback
 * fills one MySpaceItemInfo card from the first returned row only, and JumpToPage later reads
 * those card Ids to decide where the "more" and detail buttons lead. Successful follow and
 * unfollow calls toggle isReash, which BeforeClose uses to ask for a fans-list refresh, and
 * UpdateInterface refetches the counts when another page asks for it.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

//我的空间
public class MySpace : YXPage
{
	public GameObject UserInfo;  //头像和等级和评价
	public UITexture photo;  
	public UILabel name;   //姓名
	public UILabel speciality;   //专长
	public UILabel yiAge;   //已（xx）年宜老龄
	public UILabel fance;    //粉丝
	public UILabel attention;   //在关注
	public UILabel lv;  //lv
	public UILabel rank;  //评价
	public GameObject AttBtn;  //加关注按钮
	public GameObject CalAttBtn;   //已关注按钮
	public GameObject Map;   //我的地图 
	public GameObject Line;  //我的足迹 
	
	public List<GameObject> moreBtn;   //更多按钮
	public List<UITexture> textureList;  //照片

	public MySpaceItemInfo OrgInfo;    //我的机构
	public MySpaceItemInfo CourseInfo;   //我的课程
	public MySpaceItemInfo ActivityInfo;   //我的活动
	public MySpaceItemInfo FreeInfo;    //我的免费体验课程
	
	private KechenModel.Kechen tehuiKechenInfo;
	
	public UITexture GroupUp;    //成长记录图片
	
	/// <summary>
	/// Stays 0 until OnOpen sets it; DoHttpPost and UpdateInterface fall back to the logged-in id
	/// when it is 0, but the Request methods send it as is.
	/// </summary>
	private long id=0;    //传过来的个人id  默认 0
	private bool isAttent;    //是否关注
	
	private TopTitle title;
	
	private string openMapParam;   //地图界面参数
	
	/// <summary>
	/// Holds one null placeholder per downloaded photo; only its Count is read, by the morePhoto
	/// branch of JumpToPage.
	/// </summary>
	private List<Texture> photoList;
	bool needReash=false;
	int numPhoto=0;  //照片数量
	/// <summary>
	/// Full-size image urls handed to the photo viewer in PhotoClick, added only for photos whose
	/// img is non-empty.
	/// </summary>
	private List<string> photoHttpList;  //图片url
	private JumpTypeEnum backPageRush=JumpTypeEnum.None;   //返回时候刷新逻辑
	/// <summary>
	/// Flipped on every successful follow or unfollow, so it ends true only after an odd number of
	/// changes; follow then unfollow leaves it false.
	/// </summary>
	private bool isReash=false;
	
	static Dictionary<string,int> kg=new Dictionary<string,int>();
	
	public override void OnOpen (Dictionary<string, object> data = null)
	{
		// The title bar is created before the branch so both cases can use it; another user's
		// title is set later in SpaceSuccessCallBack, once the name is known.
		title = AddTopBarChild("TopTitle").GetComponent<TopTitle>();
		// Only a present, non-null id that differs from the logged-in user opens someone else's
		// space; passing your own id gives your own view. The cast needs a boxed long, and a boxed
		// int would throw InvalidCastException.
		if(data!=null && data.ContainsKey("id")
			&& data["id"] != null && (long)data["id"]!=UserAccountInformation.id)
		{
			//别人的空间
			id=(long)data["id"];
		}
		else
		{
			//自己的空间
			id=UserAccountInformation.id;
			
			//头像
			ObletroTool.SetPlayerFaceTexture(photo.gameObject);
			
			title.SetTitle("我的空间");
		}
		
		FindGameObj();
		AddTopBarChild("TopBtnBack");
		// Invoke calls DoHttpPost by name, so renaming that method breaks loading silently.
		Invoke("DoHttpPost", 0.2f);
	
	}
	
	void FindGameObj()
	{
		
		photoHttpList=new List<string>();
		photoList=new List<Texture>();
		
		//全球排名点击事件
		UIEventListener.Get(rank.transform.parent.FindChild("bg").gameObject).onClick=ToRankList;
		//成长档案信息点击事件
		for(int i=0;i<moreBtn.Count;i++)
		{
			// Every button in moreBtn shares JumpToPage, which branches on the button GameObject's
			// name, so those names must match its case labels.
			UIEventListener.Get(moreBtn[i]).onClick=JumpToPage;			
		}
	}
	
	//get--我的空间
	void DoHttpPost()
	{
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		if(id==0)
		{
			_dic.Add("personId", UserAccountInformation.id);
		}
		else
		{
			_dic.Add("personId", id);
			
		}
		Http.Post<MySpaceModel>(string.Empty, "my/v2/otherSpace.do", _dic, new Http.HttpRequestSuccCallback<MySpaceModel>(SpaceSuccessCallBack), FailCallback, ErrCallback);
		
		RequestKechen();
		RequestTehuiKechen();
		RequestActivity();
		RequestOrg();
	}
	
	//我的课程----------------------begin
	void RequestKechen()
	{
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		// rows 1 and page 1 ask for a single item, because the card only shows the first row.
		_dic.Add("rows", 1);
		_dic.Add("page", 1);
		_dic.Add("personId", id);
		// Type 0 fetches ordinary courses; RequestTehuiKechen sends type 1 to the same endpoint.
		_dic.Add("type", 0);
		Http.Post<KechenModel>(string.Empty, "my/v2/joinCB.do", _dic, new Http.HttpRequestSuccCallback<KechenModel>(KechenSuccessCallback), FailCallback, ErrCallback);
	}
	
	//我的课程
	void KechenSuccessCallback(KechenModel result)
	{
		// An empty or null row list leaves the card untouched, so CourseInfo.Id keeps its previous
		// value and JumpToPage's Id != 0 checks still apply.
		if(result.rows != null && result.rows.Count != 0)
		{
			//课程ID
			CourseInfo.Id=result.rows[0].id;
			
			//课程名称
			if(result.rows[0].name.Length>12)
			{
				// Names over 12 characters are cut to their first 12 plus "..."; a 15-character
				// name shows 12 characters and the dots, while one of exactly 12 is shown whole.
				CourseInfo.MainTitle.text=result.rows[0].name.Substring(0,12)+"...";
			}
			else
			{
				CourseInfo.MainTitle.text=result.rows[0].name;
			}
			
			//机构名称
			if(result.rows[0].orgName.Length>12)
			{
				CourseInfo.SubTitle.text=result.rows[0].orgName.Substring(0,12)+"...";
			}
			else
			{
				CourseInfo.SubTitle.text=result.rows[0].orgName;
			}
			
			//课程图片 
			if(result.rows[0].img != null && result.rows[0].img!=string.Empty)
			{
				StartCoroutine(DownLoadPic.GetImg(result.rows[0].img,CourseInfo.Photo));
			}
			
			//距离
			CourseInfo.Distance.text=ObletroTool.GetStringdistanceFromJWD(result.rows[0].longitude,result.rows[0].latitude);
			
			//浏览数
			CourseInfo.numSee.text= result.rows[0].click+"人浏览";	
			
			//价格
			switch(result.rows[0].priceInt)
			{
			// priceInt 0 to 3 selects one of four yearly price bands; any other value leaves the
			// Time label as it was.
			case 0:
				CourseInfo.Time.text= "5000元以下/年";
				break;
			case 1:
				CourseInfo.Time.text= "5001-10000元/年";
				break;
			case 2:
				CourseInfo.Time.text= "10001-20000元/年";
				break;
			case 3:
				CourseInfo.Time.text= "20000元以上/年";
				break;
			}
			
		}
	}
	//---------------------------------end
	
	//我的机构----------------------------------begin
	void RequestOrg()
	{
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		_dic.Add("rows", 1);
		_dic.Add("page", 1);
		_dic.Add("personId", id);		
		Http.Post<OrgModel>(string.Empty, "my/joinOrg.do", _dic, new Http.HttpRequestSuccCallback<OrgModel>(OrgSuccessCallback), FailCallback, ErrCallback);
	}
	
	void OrgSuccessCallback(OrgModel result)
	{
		if(result.rows != null && result.rows.Count != 0)
		{
			//机构ID
			OrgInfo.Id=result.rows[0].id;
			
			//机构名称
			if(result.rows[0].name.Length>12)
			{
				OrgInfo.MainTitle.text=result.rows[0].name.Substring(0,12)+"...";
			}
			else
			{
				OrgInfo.MainTitle.text=result.rows[0].name;
			}
			
			//机构地址
			if(result.rows[0].addr !=null)
			{
				// Map and Line are shown only when the first organization has an address, and are
				// hidden when no organization is returned.
				Map.SetActive(true);
				Line.SetActive(true);
				OrgInfo.SubTitle.text=result.rows[0].addr;
			}
			
			//距离
			OrgInfo.Distance.text=ObletroTool.GetStringdistanceFromJWD(result.rows[0].longitude,result.rows[0].latitude);
			
			//浏览数
			OrgInfo.numSee.text=result.rows[0].click+"人浏览";		
			
			//标记按钮
			OrgInfo.Mark[0].SetActive(result.rows[0].labelVip ==0 && result.rows[0].labelVip !=null);		
			// Mark needs at least three entries: index 0 lights when labelVip equals 0, index 1
			// when countPre is positive, and index 2 when countStar is positive.
			OrgInfo.Mark[1].SetActive(result.rows[0].countPre!=null && result.rows[0].countPre >0 );		
			OrgInfo.Mark[2].SetActive(result.rows[0].countStar!=null && result.rows[0].countStar >0);
			
			//机构默认图片 
			if(result.rows[0].img != null && result.rows[0].img!=string.Empty)
			{
				StartCoroutine(DownLoadPic.GetImg(result.rows[0].img,OrgInfo.Photo));
			}
			
			// Builds the "latitude,longitude,name" string for MapInvoking; until an organization
			// arrives it stays null and MapInvoking does nothing.
			openMapParam = result.rows[0].latitude + "," + result.rows[0].longitude + "," + result.rows[0].name;
		}
		else
		{
			Map.SetActive(false);
			Line.SetActive(false);
		}
	}
	//--------------------------------------------------end
	
	//特惠课程 ----------------begin
	void RequestTehuiKechen()
	{
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		_dic.Add("rows", 1);
		_dic.Add("page", 1);
		_dic.Add("personId", id);		
		_dic.Add("type", 1);
		Http.Post<KechenModel>(string.Empty, "my/v2/joinCB.do", _dic, new Http.HttpRequestSuccCallback<KechenModel>(TehuiKechenSuccessCallback), FailCallback, ErrCallback);
	}
	
	void TehuiKechenSuccessCallback(KechenModel result)
	{
		if(result.rows != null && result.rows.Count != 0)
		{
			tehuiKechenInfo=result.rows[0];
			//课程ID
			FreeInfo.Id=result.rows[0].id;
			
			//课程名称
			if(result.rows[0].name.Length>12)
			{
				FreeInfo.MainTitle.text= result.rows[0].name.Substring(0,12)+"...";
			}
			else
			{
				FreeInfo.MainTitle.text= result.rows[0].name ;
			}
			//图片 
			if(result.rows[0].img != null && result.rows[0].img!=string.Empty)
			{
				StartCoroutine(DownLoadPic.GetImg(result.rows[0].img,FreeInfo.Photo));
			}
			
			//标签
			if( result.rows[0].oldAmount!=null)
			{
				// The price subtitle is written only when oldAmount is present, although it shows
				// amount.
				FreeInfo.SubTitle.text="价格"+result.rows[0].amount+"元";			
			}
			// Mark[0] is always shown on this card, whatever the data.
			FreeInfo.Mark[0].SetActive(true);
			
			//浏览数
			if( result.rows[0].click != null)
			{
				FreeInfo.numSee.text= result.rows[0].click+"人浏览";	
			}
			
			//距离
			FreeInfo.Distance.text= ObletroTool.GetStringdistanceFromJWD(result.rows[0].longitude,result.rows[0].latitude);
			
			
			//价格
			FreeInfo.Time.text=ObletroTool.GetPriceYouhuiDescription( (int)result.rows[0].discountType, (float)result.rows[0].discount );
		}
	}
	//-----------------------------------end
	
	//我的活动------------------------begin
	void RequestActivity()
	{
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		_dic.Add("rows", 1);
		_dic.Add("page", 1);
		_dic.Add("personId", id);		
		Http.Post<SearchRequestModel>(string.Empty, "my/v2/joinAct.do", _dic, new Http.HttpRequestSuccCallback<SearchRequestModel>(ActivitySuccessCallback), FailCallback, ErrCallback);
	}
	
	void ActivitySuccessCallback(SearchRequestModel result)
	{
		if(result.rows != null && result.rows.Count != 0)
		{
			//活动ID
			ActivityInfo.Id=(long)result.rows[0].id;
			
			//活动名称
			ActivityInfo.MainTitle.text= result.rows[0].name ;
			
			//图片 
			if(result.rows[0].img != null && result.rows[0].img!=string.Empty)
			{
				StartCoroutine(DownLoadPic.GetImg(result.rows[0].img,ActivityInfo.Photo));
			}
		}
	}
	
	//----------------------------end
	
	//我的空间---成功回调
	void SpaceSuccessCallBack(MySpaceModel result)
	{
		
		// isAttent is stored before the person check, so the follow buttons below reflect the
		// server's value.
		isAttent=result.isAtt;
		//我的个人信息
		if(result.person != null)
		{
			// The fans and following listeners are attached only after the profile loads, so those
			// pages receive the loaded name.
			UIEventListener.Get(fance.transform.parent.FindChild("bg").gameObject).onClick=FanceClick;
			UIEventListener.Get(attention.transform.parent.FindChild("bg").gameObject).onClick=AttentionClick;
			
			
			//名称
			name.text=result.person.name;
			//专长
			speciality.text=result.person.speciality;
			//已(xx)年宜老龄
			yiAge.text=result.person.yiAge+"年";
			//粉丝
			fance.text= result.person.fansCount+"";
			//关注
			attention.text=result.person.attentionCount+"";
			
			//评价
			if(result.last.rank == null)
			{
				// A missing rank shows "0".
				rank.text="0";
			}
			else
			{
				rank.text=result.last.rank+"";
			}
			
			//等级
			lv.text=GetLv( (int)(result.step.time/1000/3600) );
			
			// For another user, this loads their avatar, shows exactly one of the follow or
			// followed buttons, and titles the page with their name; your own avatar was set in
			// OnOpen.
			if(id!=UserAccountInformation.id)
			{
				StartCoroutine(DownLoadPic.GetImg(result.person.img,photo));
				//加关注按钮
				AttBtn.SetActive( !isAttent);
				CalAttBtn.SetActive( isAttent);
				UIEventListener.Get(AttBtn).onClick=AttClick;
				UIEventListener.Get(CalAttBtn).onClick=CalAttClick;
				title.SetTitle(result.person.name+"的空间");
			}
		}
		
		//我的照片
		if(result.rowsPhoto !=null && result.rowsPhoto.Count>0)
		{
			// textureList is indexed by photo position, so it needs at least as many entries as
			// rowsPhoto has rows.
			numPhoto=result.rowsPhoto.Count;  //张数
			for(int i=0;i<result.rowsPhoto.Count;i++)
			{
				photoList.Add(null);
				if(result.rowsPhoto[i].scaleimg != null && result.rowsPhoto[i].scaleimg !=string.Empty)
				{
					StartCoroutine(DownLoadPic.GetImg(result.rowsPhoto[i].scaleimg,textureList[i]));
				}
				if(result.rowsPhoto[i].img != null && result.rowsPhoto[i].img !=string.Empty)
				{
					photoHttpList.Add(result.rowsPhoto[i].img);
					UIEventListener.Get(textureList[i].gameObject).onClick=PhotoClick;
				}
			}		
		}
		
		// The growth-record image always comes from the logged-in account, even on another user's
		// space.
		StartCoroutine(DownLoadPic.GetImg(UserAccountInformation.groupUpImg,GroupUp));
	}
	
	//地图点击事件
	void ShowMap(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		// Delays the native openMap call by 0.2 seconds, after the button sound starts.
		Invoke("MapInvoking",0.2f);
	}
	void MapInvoking()
	{
		if(openMapParam!=null && UIRootInit.rootInstance!=null)
		{
			UIRootInit.rootInstance.CallAndroidFunction("openMap",openMapParam);
		}
	}
	
	//成功以后得到级别Lv
	string GetLv(int Hours)
	{
		// Returns the largest i with 0+1+...+i <= Hours, where Hours is step.time in milliseconds
		// turned into whole hours. For Hours=10, rest goes 10,9,7,4,0 and returns 4. For Hours=7,
		// rest goes 7,6,4,1,-3 and returns 3. Hours of 0 or below gives 0.
		int returnvalue=0;
		int rest=Hours;
		
		for(int i=0;i<=Hours;i++)
		{
			rest=rest-i;
			if(rest<0)
			{
				returnvalue=i-1;
				break;
			}
			else if(rest==0)
			{
				returnvalue=i;
				break;
			}
		}
		
		return returnvalue.ToString();
	}
	
	
	//加关注
	void AttClick (GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		
		// The collider is disabled so repeated taps can't resend while the request is pending; the
		// success callback re-enables the button that takes its place.
		AttBtn.GetComponent<BoxCollider>().enabled = false;
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		_dic.Add("attentionId", id);
		Http.Post<ResultModel>(string.Empty, "attention/payAttention.do", _dic, new Http.HttpRequestSuccCallback<ResultModel>(AttSuccessCallBack), FailCallback, ErrCallback);
	}
	void AttSuccessCallBack( ResultModel result )
	{
		
		AttBtn.SetActive(false);
		CalAttBtn.SetActive(true);
		CalAttBtn.GetComponent<BoxCollider>().enabled=true;
		// Adjusts the fans count locally by parsing the label, which relies on it holding the
		// integer SpaceSuccessCallBack wrote.
		fance.text=((int.Parse(fance.text))+1)+"";
		
		isReash=!isReash;
	}
	
	//取消关注
	void CalAttClick (GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		
		CalAttBtn.GetComponent<BoxCollider>().enabled = false;
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		_dic.Add("attentionId", id);
		Http.Post<ResultModel>(string.Empty, "attention/cancelAttention.do", _dic, new Http.HttpRequestSuccCallback<ResultModel>(CalAttSuccessCallBack), FailCallback, ErrCallback);
	}
	void CalAttSuccessCallBack( ResultModel result )
	{
		
		AttBtn.SetActive(true);
		CalAttBtn.SetActive(false);
		AttBtn.GetComponent<BoxCollider>().enabled=true;
		fance.text=((int.Parse(fance.text))-1)+"";
		
		isReash=!isReash;
	}
	
	void ToRankList(GameObject go)
	{
		YXFrame.Instanse().ToPage("Mine/RankList");
	}
	
	void FanceClick(GameObject go)
	{
		Dictionary<string,object> data=new Dictionary<string, object>();

		data.Add("personId",id);
		data.Add("name", name.text);
		data.Add("type", 0);
		// Fans and following share one page; type 0 lists fans, and AttentionClick sends type 1
		// for followed users.
		PageJump.ToPage("Mine2.0/MineFans",data,false,true);
	}
	void AttentionClick(GameObject go)
	{
		Dictionary<string,object> data=new Dictionary<string, object>();

		data.Add("personId",id);
		data.Add("name", name.text);
		data.Add("type", 1);
		PageJump.ToPage("Mine2.0/MineFans",data,false,true);
	}
	
	void PhotoClick(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		P.LogGreen("index:"+textureList.IndexOf(go.transform.GetComponent<UITexture>()));
		// The tapped texture's position in textureList becomes the viewer's starting index into
		// photoHttpList.
		YXFrame.Instanse().ShowPhotoGround(photoHttpList, textureList.IndexOf(go.transform.GetComponent<UITexture>()));
	
	}
	
	//点击更多按钮
	public void JumpToPage(GameObject btn)
	{
		Dictionary<string,object> data=new Dictionary<string, object>();
		string url=null;
		switch(btn.name)
		{
		case "morePhoto":
			// For another user with no photos, this shows the empty message instead of opening the
			// album; your own album always opens.
			if(id!=UserAccountInformation.id)
			{
				if(photoList.Count==0)
				{
					YXFrame.Instanse().ShowMsgBox("没有更多了");
					return;
				}
				else
				{
					data.Add("personId",id);
					data.Add("personName",name.text);
					url="Mine2.0/MineAlbum";
				}
			}
			else
			{
				data.Add("personId",id);
				data.Add("personName",name.text);
				url="Mine2.0/MineAlbum";
			}
			break;
		case "moreGroupUp":
			string	GroupUpHost=Http.Instance().hostAndwp;
			if(!GroupUpHost.StartsWith("http://"))
				GroupUpHost = "http://" + GroupUpHost;
			data.Add("url", GroupUpHost+"growUp.do?personId="+id);
			if(id==UserAccountInformation.id)
				data.Add("title", "我的成长记录");
			else
				data.Add("title", this.name.text+"的成长记录");
			url="WebPage";
			break;
		case "moreOrg":
			// Each "more" list opens only if its card Id is non-zero, meaning a callback filled
			// it; otherwise the empty message is shown.
			if(OrgInfo.Id!=0)
			{
				data.Add("pageType", My_Org_Tiyan_Kechen_Page_PageTypeEnum.Org);
				data.Add("id", id); //传个人ID 
				data.Add("from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Space);				
				// A name is passed only when viewing someone else, presumably for the target
				// page's title.
				if(id != UserAccountInformation.id) data.Add("name", this.name.text);
				url= "My_Org_Tiyan_KechenPage_FromSpace";
			}
			else
			{
				YXFrame.Instanse().ShowMsgBox("没有更多了");
			}
			break;
		case "moreCourse":
			if(CourseInfo.Id!=0)
			{
				data.Add("pageType", My_Org_Tiyan_Kechen_Page_PageTypeEnum.Kechen);				
				data.Add("from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Space);
				data.Add("id", id);	//个人的ID
				if(id != UserAccountInformation.id) data.Add("name", this.name.text);
				url= "My_Org_Tiyan_KechenPage_FromSpace";
			}
			else
			{
				YXFrame.Instanse().ShowMsgBox("没有更多了");
			}
			break;
		case "moreActivity":
			if(ActivityInfo.Id!=0)
			{
				data.Add("id",id);
				data.Add("name",this.name.text);
				url="OtherPlayer_JoinActivityListPage";
			}
			else
			{
				YXFrame.Instanse().ShowMsgBox("没有更多了");
			}
			break;
		case "moreTehuiKechen":
			if(FreeInfo.Id!=0)
			{
				data.Add("pageType", My_Org_Tiyan_Kechen_Page_PageTypeEnum.TehuiKechen);				
				data.Add("from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Space);
				data.Add("id", id);	//个人的ID
				if(id != UserAccountInformation.id) data.Add("name", this.name.text);
				url= "My_Org_Tiyan_KechenPage_FromSpace";
			}
			else
			{
				YXFrame.Instanse().ShowMsgBox("没有更多了");
			}
			break;
		// moreFree checks FreeInfo.Id, the same card that moreTehuiKechen uses and that
		// TehuiKechenSuccessCallback fills.
		case "moreFree":
			if(FreeInfo.Id!=0)
			{
				data.Add("pageType", My_Org_Tiyan_Kechen_Page_PageTypeEnum.Mianfeitiyan);				
				data.Add("from", My_Org_Tiyan_Kechen_Page_PageFromEnum.Space);
				data.Add("id", id);	//个人的ID
				if(id != UserAccountInformation.id) data.Add("name", this.name.text);
				url= "My_Org_Tiyan_KechenPage_FromSpace";
			}
			else
			{
				YXFrame.Instanse().ShowMsgBox("没有更多了");
			}
			break;	
		case "userGroupUp":
			string	UserGroupUpHost=Http.Instance().hostAndwp;
			if(!UserGroupUpHost.StartsWith("http://"))
				UserGroupUpHost = "http://" + UserGroupUpHost;
			data.Add("url", UserGroupUpHost+"growUp.do?personId="+id);
			if(id==UserAccountInformation.id)
				data.Add("title", "我的成长记录");
			else
				data.Add("title", this.name.text+"的成长记录");
			url="WebPage";
			break;
		case "userOrg":
			// The detail buttons do nothing when their card is empty, because url stays null and
			// no page is opened.
			if(OrgInfo.Id!=0)
			{
				data.Add("id", OrgInfo.Id);
				url="Org/OrgDetail2.0/OrgDetail2.0";
			}
			break;
		case "userCourse":
			if(CourseInfo.Id!=0)
			{
				data.Add("id",CourseInfo.Id);
				url="Org/CourseDetail2.0/CourseDetail2.0";
			}
			break;
		case "userActivity":
			if(ActivityInfo.Id!=0)
			{
				data.Add("id",ActivityInfo.Id);
				url="ActivityDetail/ActivityDetail2";
			}
			break;
		case "userTehuiKechen":
			if(FreeInfo.Id!=0)
			{
				data.Add("id", FreeInfo.Id);
				url = "TehuiKechenXiangqin_Page";
			}
			break;
		case "userFree":
			if(FreeInfo.Id!=0)
			{
				data.Add("id",FreeInfo.Id);
				url="Org/OrgFree/OrgFree";
			}
			break;
		}
		if(url != null)
			PageJump.ToPage(url,data,false,true);
	}
	/// <summary>
	/// Runs when another page lists "my/otherSpace.do" for refresh. It posts to that non-v2 path
	/// and updates only the two counts through SuccCallback.
	/// </summary>
	public override void UpdateInterface (List<string> list)
	{
		//根据关注动态刷新数值
		if(list!=null && list.Contains("my/otherSpace.do"))
		{
			Dictionary<string, object> _dic = new Dictionary<string, object>();
			
			if(id==0)
			{
				_dic.Add("personId", UserAccountInformation.id);
			}
			else
			{
				_dic.Add("personId", id);
				
			}
			
			Http.Post<MySpaceModel>(string.Empty, "my/otherSpace.do", _dic, new Http.HttpRequestSuccCallback<MySpaceModel>(SuccCallback), FailCallback, ErrCallback);
		}
	}
	
	void SuccCallback(MySpaceModel result )
	{
		// Any result other than 1 is ignored and the labels keep their values.
		if(result.result != 1)
			return;
		fance.text= result.person.fansCount+"";
		attention.text=result.person.attentionCount+"";
	}
	
	/// <summary>
	/// Returns the paths other pages should refresh on close: always the home index, plus the fans
	/// list when the follow state changed an odd number of times.
	/// </summary>
	public override List<string> BeforeClose ()
	{
		List<string> list=new List<string>();
		list.Add("my/myIndex.do");
		if(isReash)
			list.Add("attention/listFans.do");
		return list;
	}

}

/// <summary>
/// One card on the space page, filled by a success callback and read by JumpToPage.
/// </summary>
public class MySpaceItemInfo:MonoBehaviour
{
	/// <summary>
	/// Zero means the card was never filled, and JumpToPage treats it as having nothing to show.
	/// </summary>
	public long Id;   //id
	public UILabel MainTitle;    //主标题
	public UILabel SubTitle;     //副标题
	public UILabel Distance;     //距离
	public UILabel Time;      //时间
	public UILabel numSee;    //浏览人数
	public UITexture Photo;    //图片
	public List<GameObject> Mark;    //标记
}
