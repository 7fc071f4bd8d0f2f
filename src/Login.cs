using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Http;
using System.IO;
using System;
using System.Text.RegularExpressions;

public class Login : YXPage
{
	private enum LoginPageState
	{
		LoginState = 0,
		RegisterState,
		RegisterSucc,
		FindPasswordGetYanzhenma,
		FindPasswordCommitPassword
	}

	public GameObject loadingObject;
	public GameObject loadingObject1;
	public UILabel pageTitle;
	public GameObject backButton;
	public InputLabelMoveupScript inputLabelMoveupScript;
	public GameObject loginButton;
	public GameObject registerButton;
	public GameObject forgetPasswordButton;
	public GameObject tipDialog;
	public GameObject passWord;

	#region 注册页面成员

	public GameObject registerSendYanzhenma;
	public GameObject registerInputYanzhenma;
	public GameObject registerStatePage;
	public GameObject afterRegisterSuccPage;	//注册页面成功以后的页面
	public GameObject registerResetBtn;
	public GameObject registerCancelBtn;
	public GameObject jump;
	//注册成功的时候显示
	public GameObject userInfo;

	#endregion

	#region 找回密码成员

	public GameObject findPasswordSendYanzhenma;
	public GameObject findPasswordInputYanzhenma;
	public GameObject findPasswordInputUserName;
	public GameObject findPasswordCancelBtn;
	public GameObject findPasswordResetBtn;
	public GameObject findPasswordInputMima1;
	public GameObject findPasswordInputMima2;
	public GameObject findPasswordPageYanzhenmaPanel;
	public GameObject findPasswordPageCommitPasswordPanel;

	#endregion

	//当前页面的状态
	private LoginPageState currmentPageState;
	//找回密码阶段电话号码
	private string findPasswordPagePhoneNo;
	//手机验证码发送计数
	private int validTime;

	private HttpLoading httpLoading;

	//头像照片名字和路径
	private string headPhotoName = "image.png";
	private string headPhotoPath;
	//保存页面状态集合
	private List<LoginPageState> pageState = new List<LoginPageState>();
	private bool isClear;

	public GameObject AppText;
	public GameObject CheckBox;

	public List<UIInput> inputList;
	public GameObject mask;
	public GameObject cha;

	private bool isCheck = true;

	private GameObject select;

	private GameObject selbevexTxt;
	
	private string phoneNo;

	private int flag;

	private Dictionary<string, object> loginSuccToPageParam;

	void Start()
	{
		#if !UNITY_EDITOR
		TouchScreenKeyboard.hideInput=true;
		#endif
		//对登陆界面标题栏的修理
		GameObject.Find("SpriteTitleBg").GetComponent<UISprite>().width = (int)GameObject.Find("UI Root").GetComponent<UIPanel>().width;
		
		//添加控件的回调逻辑
		UIEventListener.Get(backButton).onClick = OnBack;
		UIEventListener.Get(findPasswordCancelBtn).onClick = OnBack;
		UIEventListener.Get(registerCancelBtn).onClick = OnBack;
		UIEventListener.Get(userInfo).onClick = GoToUserInfo;
		UIEventListener.Get(loginButton).onClick = LoginCommit;
		UIEventListener.Get(registerButton).onClick = JumpToRegisterPage;
		UIEventListener.Get(jump).onClick = Jump;
		UIEventListener.Get(forgetPasswordButton).onClick = JumpToForgetPasswordPage;
		UIEventListener.Get(registerResetBtn).onClick = RegisterCommit;
		UIEventListener.Get(registerSendYanzhenma).onClick = SendYanzhenmaToPhone;
		UIEventListener.Get(findPasswordSendYanzhenma).onClick = SendYanzhenmaToPhone;
		UIEventListener.Get(findPasswordResetBtn).onClick = FindPasswordCommit;
		UIEventListener.Get(AppText).onClick = ShowAppText;
		UIEventListener.Get(CheckBox).onClick = CheckBoxClick;
		UIEventListener.Get(GameObject.Find("TextureQQLogin")).onClick = QQLoginClick;
		UIEventListener.Get(GameObject.Find("TextureWXLogin")).onClick = WXLoginClick;
		//默认界面为登录界面
		SetPage(LoginPageState.LoginState);
		if (PlayerPrefs.HasKey("userName"))
		{
			GameObject.Find("SpriteUserNameBg").GetComponent<UIInput>().value = NativeStorage.GetString("userName");
			GameObject.Find("LoginSpriteMimaBg").GetComponent<UIInput>().value = NativeStorage.GetString("password");
		}
		flag = 0;
	}



	void Update()
	{

		if (inputList[0].isSelected)
		{
			Vector3 cha_v = cha.transform.localPosition;
			cha_v.y = 20.7f;
			cha.transform.localPosition = cha_v;
			cha.SetActive(true);
			flag = 1;
		}
		else 	if (inputList[5].isSelected)
		{
			Vector3 cha_v = cha.transform.localPosition;
			cha_v.y = -73.4f;
			cha.transform.localPosition = cha_v;
			cha.SetActive(true);
			flag = 2;
		}
		else
		{	
			Invoke("InvokingEnableCha",0.1f);
		}
	}

	void InvokingEnableCha()
	{
		if(cha.activeInHierarchy)
		{
			cha.SetActive(false);
		}
		flag = 0;
	}

	void InvokingEnableMask()
	{
		if(mask.activeInHierarchy)
		{
			mask.SetActive(false);
		}
	}


	void QQLoginClick(GameObject obj)
	{

		GameObject.Find("Camera").GetComponent<Share>().QQPlatfromLogin(LoginSuccCallback);
	}

	void WXLoginClick(GameObject obj)
	{

		GameObject.Find("Camera").GetComponent<Share>().WXPlatfromLogin(LoginSuccCallback);
	}

	public override void OnOpen (Dictionary<string, object> data = null)
	{
		loginSuccToPageParam = data;

		UserAccountInformation.isLogin = false;
		UserAccountInformation.loginType = null;
	}

	//处理找密码阶段的提交事件
	void FindPasswordCommit(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		if (currmentPageState == LoginPageState.FindPasswordCommitPassword)
		{
			string mima1 = findPasswordInputMima1.GetComponent<UIInput>().value;
			string mima2 = findPasswordInputMima2.GetComponent<UIInput>().value;
			if (mima1.Length < 6)
			{
				ShowServerResponseState("密码少于6位");
				return;
			}
			if (!mima1.Equals(mima2))
			{
				ShowServerResponseState("两次输入的密码不同");
				return;
			}
			ShowLoading("正在提交密码");
			Dictionary<string, object> pram = new Dictionary<string, object>();
			pram.Add("accountNo", phoneNo);
			pram.Add("password",mima1);
			Post<SearchRequestModel>(string.Empty,"personAccount/resetPassword.do",pram,FindPasswordCommitPasswordSucc, FailCallback, ErrorCallback);
			obj.GetComponent<BoxCollider>().enabled = false;
			return;
		}
		phoneNo = findPasswordInputUserName.GetComponentInChildren<UILabel>().text;
		string yanzhenmaText = findPasswordInputYanzhenma.GetComponent<UIInput>().value;
		if (yanzhenmaText.Length == 0)
		{
			ShowServerResponseState("验证码为空");
			return;
		}
		ShowLoading1("正在提交验证码");
		P.LogGreen(phoneNo);
		Dictionary<string, object> para1 = new Dictionary<string, object>();
		para1.Add("accountNo", phoneNo);
		para1.Add("smsCode", yanzhenmaText);
		Post<ResultModel>(string.Empty, "personAccount/smsCodeValidate.do", para1, FindPassowrdYanzhenmaCommitSucc, FailCallback, ErrorCallback);
		obj.GetComponent<BoxCollider>().enabled = false;
	}
	//找回密码和注册的时候都会发验证码
	//所以根据当前的页面状态，发送时间到的时候，对应状态的发送验证码按钮会触发
	bool IsRegisterPage()
	{
		return currmentPageState == LoginPageState.RegisterState;
	}
	void TimerCallback()
	{
		bool isReg = IsRegisterPage();
		if (validTime <= 0)
		{
			if (isReg)
			{
				registerSendYanzhenma.GetComponent<BoxCollider>().enabled = true;
				registerSendYanzhenma.transform.FindChild("LabelTime").GetComponent<UILabel>().text = "发送验证码";
			}
			else 
			{
				findPasswordSendYanzhenma.GetComponent<BoxCollider>().enabled = true;
				findPasswordSendYanzhenma.transform.FindChild("LabelTime").GetComponent<UILabel>().text = "发送验证码";
			}
			CancelInvoke("TimerCallback");
		}
		else
		{
			if (isReg)
			{
                registerSendYanzhenma.GetComponent<BoxCollider>().enabled = false;
				registerSendYanzhenma.GetComponentInChildren<UILabel>().text = validTime.ToString();
			}
			else 
			{
				if (findPasswordSendYanzhenma.activeInHierarchy)
				{
					findPasswordSendYanzhenma.GetComponent<BoxCollider>().enabled = false;
					findPasswordSendYanzhenma.GetComponentInChildren<UILabel>().text = validTime.ToString();
				}
			}

			validTime--;
		}
	}

	void ErrorCallback(string message)
	{
		HideLoading();
		ShowServerResponseState(message);
		findPasswordResetBtn.GetComponent<BoxCollider>().enabled = true;
	}

	void FailCallback(string message)
	{
		HideLoading();
		ShowServerResponseState(message);
		findPasswordResetBtn.GetComponent<BoxCollider>().enabled = true;
	}
	//成功的重置了密码
	void FindPasswordCommitPasswordSucc(ResultModel r)
	{
		HideLoading();
		findPasswordResetBtn.GetComponent<BoxCollider>().enabled = true;
		if (r.result == 1)
		{
			pageState.Clear();
			ShowLoading("修改成功");
			SetPage(LoginPageState.LoginState);
		}
	}

	void FindPassowrdYanzhenmaCommitSucc(ResultModel r)
	{
		HideLoading();
		findPasswordResetBtn.GetComponent<BoxCollider>().enabled = true;
		if (r.result == 1)
		{
			pageState.Add(LoginPageState.FindPasswordGetYanzhenma);
			SetPage(LoginPageState.FindPasswordCommitPassword);
		}
	}
	//发送验证码
	void SendYanzhenmaToPhone(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		string phoneNo = null;
		bool isReg = IsRegisterPage();
		if (isReg)
		{
			phoneNo = GetLabelText("LabelUserNameRegisterPage");
		}
		else 
		{
			phoneNo = GetLabelText("UserNameFindPage");
		}
		Regex phoneNoRegex=new Regex(@"^1[3,4,5,7,8]\d{9}$");
		if(phoneNo == null || phoneNoRegex.IsMatch(phoneNo) == false || phoneNo.Length != 11)
		{
			ShowServerResponseState("用户名格式不正确");
			return;
		}
		obj.GetComponent<BoxCollider>().enabled = false;
		validTime = 60;
		InvokeRepeating("TimerCallback",0.0f,1.0f);
		ShowLoading1("正在发送验证码");
		Dictionary<string,object> yanzhenmaPara = new Dictionary<string, object>();
		yanzhenmaPara.Add("mobile",phoneNo);
		yanzhenmaPara.Add("type",0);
		Post<ResultModel>(string.Empty, "sendSMSVerification.do", yanzhenmaPara, GetYanzhenmaSucc, GetYanzhenmaFail, GetYanzhenmaError);		
	}
	//获取验证码成功
	void GetYanzhenmaSucc(ResultModel  result)
	{
		findPasswordInputYanzhenma.GetComponent<UIInput>().value = string.Empty;
		HideLoading();
	}
	//获取验证码失败
	void GetYanzhenmaFail(string message)
	{
		findPasswordInputYanzhenma.GetComponent<UIInput>().value = string.Empty;
		HideLoading();
		ShowServerResponseState(message);
	}
	//获取验证码失败
	void GetYanzhenmaError(string message)
	{
		findPasswordInputYanzhenma.GetComponent<UIInput>().value = string.Empty;
		HideLoading();
		ShowServerResponseState(message);
	}

	void SetPage(LoginPageState state, string extraParam = null)
	{
		HideLoading();
		currmentPageState = state;

		//状态变化，对显示的内容进行修改
		GameObject registerBox = transform.FindChild("RegisterBox").gameObject;
		registerBox.SetActive(state == LoginPageState.RegisterState || state == LoginPageState.RegisterSucc);
		registerStatePage.SetActive(state == LoginPageState.RegisterState);
		afterRegisterSuccPage.SetActive(state == LoginPageState.RegisterSucc);

		GameObject loginBox = transform.FindChild("LoginBox").gameObject;
		loginBox.SetActive(state == LoginPageState.LoginState);

		GameObject forgetBox = transform.FindChild("ForgetPassWord").gameObject;
		forgetBox.SetActive(state == LoginPageState.FindPasswordGetYanzhenma || state == LoginPageState.FindPasswordCommitPassword);
		
		if (state != LoginPageState.RegisterState && state != LoginPageState.LoginState && state != LoginPageState.RegisterSucc)
		{
			findPasswordPageYanzhenmaPanel.SetActive(state == LoginPageState.FindPasswordGetYanzhenma);
			findPasswordPageCommitPasswordPanel.SetActive(state == LoginPageState.FindPasswordCommitPassword);
		}

		if (state == LoginPageState.LoginState)
		{
			pageTitle.text = "登录";

			select = CheckBox.transform.FindChild("select").gameObject;

		}
		else if (state == LoginPageState.RegisterState)
		{
			pageTitle.text = "注册";
			selbevexTxt = AppText.transform.FindChild("AppText").gameObject;
			//清空注册页面的数据
			inputLabelMoveupScript = registerBox.GetComponent<InputLabelMoveupScript>();
			inputLabelMoveupScript.ClearValue();
			//重设计数
			if (validTime <= 0)
			{
				registerSendYanzhenma.GetComponent<BoxCollider>().enabled = true;
				registerSendYanzhenma.transform.FindChild("LabelTime").GetComponent<UILabel>().text = "发送验证码";
			}
			selbevexTxt.SetActive(false);
		}
		else if (state == LoginPageState.FindPasswordGetYanzhenma)
		{
			pageTitle.text = "忘记密码";
			if (extraParam != null)
				findPasswordInputUserName.GetComponentInChildren<UILabel>().text = extraParam;
			findPasswordInputYanzhenma.transform.GetComponentInChildren<UILabel>().text = "请输入验证码";
			findPasswordResetBtn.transform.GetComponentInChildren<UILabel>().text = "重置密码";
			//重设计数

			if (validTime <= 0)
			{
				findPasswordSendYanzhenma.GetComponent<BoxCollider>().enabled = true;
				findPasswordSendYanzhenma.transform.FindChild("LabelTime").GetComponent<UILabel>().text = "发送验证码";
			}

		}
		else if (state == LoginPageState.FindPasswordCommitPassword)
		{
			pageTitle.text = "重置密码";
			findPasswordResetBtn.transform.GetComponentInChildren<UILabel>().text = "提交";
			findPasswordResetBtn.transform.GetComponent<BoxCollider>().enabled = true;
		}
		if (state == LoginPageState.LoginState && isClear == true)
		{
			UIInput usernameInput = inputLabelMoveupScript.inputs[0];
			usernameInput.value =string.Empty;

			usernameInput.transform.GetChild(0).GetComponent<UILabel>().text =  "请输入您的手机号";
			UIInput passwordInput = inputLabelMoveupScript.inputs[1];
			passwordInput.value = string.Empty;

			passwordInput.transform.GetChild(0).GetComponent<UILabel>().text = "请输入您的密码";
			isClear = false;
		}

        
	}

	void OnBack(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		HideLoading();
		tipDialog.SetActive(false);
		if (pageState.Count > 0)
		{
			SetPage(pageState[pageState.Count - 1]);
			pageState.RemoveAt(pageState.Count - 1);
		}
		else if (loginSuccToPageParam != null && loginSuccToPageParam.ContainsKey("session"))
		{
			PageJump.ToPage("Home/Home");
		}
		else
		{
			YXFrame.Instanse().Back();
		}
	}

	string GetLabelText(string key)
	{
		return GameObject.Find(key).GetComponent<UILabel>().text;
	}

	string GetPassword(string key)
	{
		return GameObject.Find(key).GetComponent<UIInput>().value;
	}

	void setButton(GameObject btnObj, bool isEnable)
	{
	}

	void RegisterCommit(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		string username = GetLabelText("LabelUserNameRegisterPage");
		Regex phoneNoRegex=new Regex(@"^1[3,4,5,7,8]\d{9}$");
		if(phoneNoRegex.IsMatch(username) == false || username.Length != 11)
		{
			ShowServerResponseState("账号不是手机号码");
			return;
		}
		string mima = GetPassword("RegisterSpriteMimaBg");
		if (mima.Length < 6)
		{
			ShowServerResponseState("密码少于6位");
			return;
		}
		if (isCheck == false)
		{
			ShowServerResponseState("请先阅读\"星河APP平台用户服务协议\"");
			return;
		}
		string yanzhenma = GameObject.Find("SpriteYanzhenMaBg").GetComponent<UIInput>().value;
		if (yanzhenma.Length == 0)
		{
			ShowServerResponseState("验证码为空");
			return;
		}
		ShowLoading("正在提交注册");
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("accountNo", username);
		param.Add("password", mima);
		param.Add("smsCode", yanzhenma);
		param.Add("type", 0);
		Post<PersionAccountHttpPostModel>(string.Empty, "personAccount/reg.do", param, RegisterSuccCallback, RegisterFailCallback, RegisterErrCallback);
	}

	void ShowServerResponseState(string state)
	{
		tipDialog.SetActive(true);
		tipDialog.transform.FindChild("LabelState").GetComponent<UILabel>().text = state;
	}

	void RegisterFailCallback(string message)
	{
		inputLabelMoveupScript.ClearValue();
		HideLoading();
		ShowServerResponseState(message);
	}

	void RegisterErrCallback(string message)
	{
		message = message.Replace("\r", string.Empty);
		message = message.Replace("\n", string.Empty);
		if (message.IndexOf("验证码不正确，请重新获取") == -1)
		{
			inputLabelMoveupScript.ClearValue();
		}
		else
		{
			registerInputYanzhenma.GetComponent<UIInput>().value = string.Empty;
			registerInputYanzhenma.transform.GetChild(0).GetComponent<UILabel>().text = "请输入验证码";
		}
		HideLoading();
		ShowServerResponseState(message);
	}

	void RegisterSuccCallback(PersionAccountHttpPostModel result)
	{
		HideLoading();
		ShowServerResponseState("注册成功！");
		NativeStorage.Put("userName",GetLabelText("LabelUserNameRegisterPage"));
		NativeStorage.Put("password", GetPassword("RegisterSpriteMimaBg"));
		inputLabelMoveupScript.ClearValue();
		isClear = true;
		SetPage(LoginPageState.RegisterSucc);
	}

	void LoginFailCallback(string message)
	{
		HideLoading();
		ShowServerResponseState(message);
		registerButton.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
	}

	void LoginErrCallback(string message)
	{
		HideLoading();
		ShowServerResponseState(message);
		registerButton.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
        
	}
	public void LoginSuccCallback (PersionAccountHttpPostModel result)
	{
        
		YXFrame.Instanse().HideLoading();
		HideLoading();

        ObletroTool.UmenEvent_OpenAppLogin();

		if(UserAccountInformation.loginType != LOGIN_TYPE.QQLogin && UserAccountInformation.loginType != LOGIN_TYPE.WXLogin)
		{
			UserAccountInformation.loginType = LOGIN_TYPE.AccountLogin;
			NativeStorage.Put("userName", GetLabelText("LabelUserNameLoginPage"));
			NativeStorage.Put("password", GameObject.Find("LoginSpriteMimaBg").GetComponent<UIInput>().value);
		}
		else
		{
			ObletroTool.UmenEvent_JihuoShu();
		}
		UserAccountInformation.isLogin = true;
		NativeStorage.Put("isLogin", UserAccountInformation.isLogin.ToString());
		UserAccountInformation.id = result.person.id;
		UserAccountInformation.name = result.person.name;
		UserAccountInformation.sex = result.person.sex;
		UserAccountInformation.contact = result.person.contact;
		UserAccountInformation.address = result.person.place;
		UserAccountInformation.speciality = result.person.speciality;
		UserAccountInformation.yiAge = result.person.yiAge;
		UserAccountInformation.height = result.person.height;
		UserAccountInformation.weight = result.person.weight;
		UserAccountInformation.birth = result.person.birth;
		UserAccountInformation.faceImg = result.person.img;
		DeleteNativeHead();
		//启动友盟服务
		ObletroTool.AndroidPlatformStartPushMessage();
		if (loginSuccToPageParam != null && loginSuccToPageParam.ContainsKey("pagePath"))
		{
			YXFrame.Instanse().ToPage(loginSuccToPageParam["pagePath"] as string, (loginSuccToPageParam.ContainsKey("pageParam")) ? (loginSuccToPageParam["pageParam"] as Dictionary<string,object>) : null, false, false);
		}
		else 
		{
			YXFrame.Instanse().Back();
		}
	}
	/// <summary>
	/// 删除本地缓存的头像
	/// </summary>
	void DeleteNativeHead()
	{
		headPhotoPath = Application.persistentDataPath + "//" + headPhotoName;
		if (File.Exists(headPhotoPath))
		{
			File.Delete(headPhotoPath);
		}
	}

	IEnumerator IndexScene()
	{
		Invoke("ScenceInvoking",0.2f);
		yield return null;
	}

	void ScenceInvoking()
	{
		Application.LoadLevel("Index");
	}

	void LoginCommit(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		string username = GetLabelText("LabelUserNameLoginPage");
		Regex phoneNoRegex=new Regex(@"^1[3,4,5,7,8]\d{9}$");
		if(phoneNoRegex.IsMatch(username) == false || username.Length != 11)
		{
			ShowServerResponseState("账号不是手机号码");
			return;
		}
		string mima = GetPassword("LoginSpriteMimaBg");
		if (mima.Length < 6)
		{
			ShowServerResponseState("密码少于6位");
			return;
		}
		ShowLoading("正在登录，请稍等");
		setButton(loginButton, false);
		setButton(registerButton, false);
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("accountNo", GetLabelText("LabelUserNameLoginPage"));
		param.Add("password", mima);
		param.Add("type", 0);
		Post<PersionAccountHttpPostModel>(string.Empty, "personAccount/login.do", param, LoginSuccCallback, LoginFailCallback, LoginErrCallback);
	}

	void JumpToRegisterPage(GameObject obj)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		pageState.Add(LoginPageState.LoginState);
		SetPage(LoginPageState.RegisterState);
	}

	void Jump(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("accountNo", NativeStorage.GetString("userName"));
		param.Add("password", NativeStorage.GetString("password"));
		param.Add("type", 0);
		Post<PersionAccountHttpPostModel>(string.Empty, "personAccount/login.do", param, LoginSuccCallback_, LoginFailCallback, LoginErrCallback);
	}


	void LoginSuccCallback_ (PersionAccountHttpPostModel result)
	{
        ObletroTool.UmenEvent_JihuoShu();

		UserAccountInformation.loginType = LOGIN_TYPE.AccountLogin;
		UserAccountInformation.isLogin = true;
		UserAccountInformation.id = result.person.id;
		UserAccountInformation.faceImg = result.person.img;
		UserAccountInformation.name = result.person.name;
		UserAccountInformation.sex = result.person.sex;
		UserAccountInformation.contact = result.person.contact;
		UserAccountInformation.address = result.person.place;
		UserAccountInformation.speciality = result.person.speciality;
		UserAccountInformation.yiAge = result.person.yiAge;
		UserAccountInformation.height = result.person.height;
		UserAccountInformation.weight = result.person.weight;
		UserAccountInformation.birth = result.person.birth;
		UserAccountInformation.faceImg = result.person.img;

		//启动友盟服务
		ObletroTool.AndroidPlatformStartPushMessage();
		Invoke("ScenceInvoking", 0.2f);
	}



	void GoToUserInfo(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("accountNo", NativeStorage.GetString("userName"));
		param.Add("password", NativeStorage.GetString("password"));
		param.Add("type", 0);
		Post<PersionAccountHttpPostModel>(string.Empty, "personAccount/login.do", param, LoginForUserInfoSuccCallback, LoginFailCallback, LoginErrCallback);
	}

	void LoginForUserInfoSuccCallback(PersionAccountHttpPostModel result)
	{
		UserAccountInformation.isLogin = true;
		UserAccountInformation.id = result.person.id;
		UserAccountInformation.faceImg = result.person.img;
		UserAccountInformation.name = result.person.name;
		UserAccountInformation.sex = result.person.sex;
		UserAccountInformation.contact = result.person.contact;
		UserAccountInformation.address = result.person.place;
		UserAccountInformation.speciality = result.person.speciality;
		UserAccountInformation.yiAge = result.person.yiAge;
		UserAccountInformation.height = result.person.height;
		UserAccountInformation.weight = result.person.weight;
		UserAccountInformation.birth = result.person.birth;
		UserAccountInformation.faceImg = result.person.img;
		YXFrame.Instanse().ToPage("Mine/PersonInfo",null, false, false);
	}

	void JumpToForgetPasswordPage(GameObject obj)
	{
		//进入找密码的时候，应该首先将手机号码传入到相关页面
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		pageState.Add(LoginPageState.LoginState);
		findPasswordPagePhoneNo = GetLabelText("LabelUserNameLoginPage");
		SetPage(LoginPageState.FindPasswordGetYanzhenma, findPasswordPagePhoneNo);
	}

	void ShowAppText(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		selbevexTxt.SetActive(true);
		UIEventListener.Get(selbevexTxt.transform.FindChild("bg").gameObject).onClick = HideAppText;
	}

	void HideAppText(GameObject go)
	{
		SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
		selbevexTxt.SetActive(false);
	}

	void CheckBoxClick(GameObject go)
	{
		isCheck = !isCheck;

		select.SetActive(isCheck);
	}
	public void ShowLoading(string txt)
	{
		loadingObject.SetActive(true);
		loadingObject.GetComponent<UILabel>().text = txt;

	}
	public void ShowLoading1(string txt)
	{
		loadingObject1.SetActive(true);
		loadingObject1.GetComponent<UILabel>().text = txt;
	}

	public void HideLoading()
	{
		loadingObject.SetActive(false);
		loadingObject1.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		TouchScreenKeyboard.hideInput=false;
	}

	public override  List<string> BeforeClose()
	{
		List<string> list = new List<string>();
		list.Add("showCollection");
		if (loginSuccToPageParam != null && loginSuccToPageParam.ContainsKey("updateInterface"))
		{
			list.AddRange(loginSuccToPageParam["updateInterface"] as List<string>);	
		}
		list.Add ("orgDetail/refresh");
		return list;
	}

	public void ClearValue()
	{
		Debug.LogError(flag);
		if (flag == 1)
		{
			inputList[0].GetComponent<UIInput>().value = string.Empty;
			inputList[0].transform.GetChild(0).GetComponent<UILabel>().text =  "请输入您的手机号";
		}

		if (flag == 2)
		{
			inputList[5].GetComponent<UIInput>().value = string.Empty;
			inputList[5].transform.GetChild(0).GetComponent<UILabel>().text = "请输入您的密码";
		}
	}
}
