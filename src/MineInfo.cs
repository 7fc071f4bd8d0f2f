/*
 * Page that shows the logged-in user's profile, read from the static UserAccountInformation
 * fields. OnOpen adds the back, edit and title items to the top bar and hooks the quit button. It
 * then fills the labels and the avatar 0.2 s later through string-named Invoke calls. Quitting
 * clears the login flag, the login type and the stored password, then posts an exit request; on
 * success it shows a message and loads the Index scene. MineInfoApply also calls ReadMineInfo
 * after an edit, and this method copies the birth date's year, month and day back into
 * UserAccountInformation for that form to use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MineInfo :YXPage
{
    public GameObject QuitBtn;

    public UITexture Headphoto;

  
    public UILabel Name;

    public UILabel Tel;

    public UILabel Sex;

    public UILabel Age;

    public UILabel Addr;

    public UILabel Major;

    public UILabel Yiage;
    public override void OnOpen(Dictionary<string, object> data)
    {
        AddTopBarChild("TopBtnBack");
        // Places the edit button at a fixed local position inside the top bar.
        AddTopBarChild("Edit_topbar").transform.localPosition = new Vector3(256, -45f, 0);
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("个人资料");

        UIEventListener.Get(QuitBtn).onClick = QuitApp;
        Invoke("ReadMineInfo", 0.2f);
        Invoke("LoadPhoto", 0.2f);


    }


    public void QuitApp(GameObject go)
    {
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        Invoke("QuitInvoking", 0.2f);
        
    }

    void QuitInvoking()
    {
        // Login state is cleared locally before the exit request is sent, so it stays cleared even
        // if the request fails.
        UserAccountInformation.isLogin = false;
        UserAccountInformation.loginType = null;
        NativeStorage.DeleteKey("password");
        NativeStorage.Put("isLogin","false");
        Dictionary<string, object> param = new Dictionary<string, object>();
        Http.Post<ResultModel>(string.Empty, "personAccount/exit.do", param, ExitSuccCallback, FailCallback, ErrCallback,false);
    }
    void ExitSuccCallback(ResultModel result)
    {
        YXFrame.Instanse().ShowMsgBox("您已成功退出登录!");
        Application.LoadLevel("Index");
        
    }

    void LoadPhoto()
    {
        ObletroTool.SetPlayerFaceTexture(Headphoto.gameObject);



    }

    public void ReadMineInfo()
    {
        if (UserAccountInformation.name != null)
        {
            Name.text = UserAccountInformation.name;
        }
        if (UserAccountInformation.contact != null)
        {
            Tel.text = UserAccountInformation.contact;
        }
        // A null field leaves the label's existing text in place; sex 0 shows one value and any
        // other number shows the other.
        if (UserAccountInformation.sex != null)
        {
            if (UserAccountInformation.sex == 0)
                Sex.text = "男";
            else
                Sex.text = "女";
        }
        if (UserAccountInformation.birth != null)
        {
            long birth = (long)UserAccountInformation.birth;
            DateTime now = TimeUtil.GetDateTime(birth);
            // Age in whole years, one more on each birthday.
            Age.text = ObletroTool.GetAge(birth) + "";
            //生日
            UserAccountInformation.year = now.Year;
            UserAccountInformation.month = now.Month;
            UserAccountInformation.day = now.Day;

        }
        if (UserAccountInformation.address != null)
        {
            Addr.text = UserAccountInformation.address;
        }
        if (UserAccountInformation.speciality != null)
        {
            Major.text = UserAccountInformation.speciality.ToString();
        }
        if (UserAccountInformation.yiAge != null)
        {
            Yiage.text= UserAccountInformation.yiAge.ToString();
        }

    }

    public override void UpdatePlayerFaceTexture(Texture t)
    {
        Headphoto.mainTexture = t;
    }

}
