/*
 * Shows the details of one trial course. PreOpen reads the course id and an optional location
 * string from the open data, sets up the collection button according to login state, and posts the
 * detail request. AuditionCourceSuccess fills the labels and the map, anchors the course sprite
 * below the description, and builds the teacher rows through ShowTeachers and SetPosTeachers. It
 * then schedules ReSign, which depends on ac and on the teacher arrays that the success callback
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//试听课详情

public class AuditionDetail : YXPage
{
    public GameObject addressObj;
    public UILabel courseName;
    public UILabel orgName;
    public UILabel address;
    public UILabel sutForAge;
    public UILabel timePreCourse;
    public UILabel detail;

    public GameObject teacherPrefab;
    public UISprite teachers;
    public UISprite courseSprite;
    public UITexture[] bannarTexture;
    UITexture[] teacherImgs;
    string[] teacherImgsPath;

    List<GameObject> teacherPrefabs;

    ActivityList ac;

    GameObject topBtnCollection;
    /// <summary>
    /// Location string passed in the open data under "jwd". It stays null when absent and is handed
    /// unchanged to the map setup.
    /// </summary>
    string jwd;
   //请求试听课的详情信息
    
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        teacherPrefabs = new List<GameObject>();
        // The id must be boxed as a long. A missing key, or an id boxed as another type, throws
        // here.
        long _acId = (long)data["id"];
        if (data.ContainsKey("jwd"))
        {
            jwd = (string)data["jwd"];
        }
       
        topBtnCollection = AddTopBarChild("TopBtnCollection");
        // The collection button is always added, but it is shown, and its state fetched, only for
        // a logged-in user.
        if(UserAccountInformation.isLogin)
        {
            topBtnCollection.SetActive(true);
            topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().GetCollectionState(_acId, 3);
        }
        else
        {
            topBtnCollection.SetActive(false);
        }

        Dictionary<string, object> postDic = new Dictionary<string, object>();
        postDic.Add("acId", _acId);
        Http.Post<AuditionCourceDetailModel>(string.Empty, "auditionCource/listInfo.do", postDic, AuditionCourceSuccess, FailCallback, ErrCallback);

        return base.PreOpen(null);
    }

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        AddTopBarChild("TopBtnBack");
        AddTopBarChild("TopShare");
        AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("试听详情");
        AddBottomBarChild("OrgDetailsBottom");
    }


    //请求试听课成功的回调
    void AuditionCourceSuccess(AuditionCourceDetailModel result)
    {
        int? _colState = result.colState;
        // A colState of 1 swaps the button icon to the collected sprite. Null or any other value
        // keeps the default icon.
        if(_colState==1&&_colState!=null)
        {
            topBtnCollection.GetComponentInChildren<UISprite>().spriteName = "图标-试听-收藏";
        }

       ac = result.ac;
        ObletroTool.InitMapScript(addressObj, jwd, ac.organizationName);
        orgName.text = result.orgName;
        address.text = ac.addr;
        // The age range is shown only when minAge is set. For example, 3 and 6 give "3-6" followed
        // by the unit.
        if(ac.minAge!=null)
        {
            sutForAge.text = ac.minAge.ToString() + "-" + ac.maxAge.ToString()+"岁";
        }
        if (ac.onceDuration != null)
        {
            timePreCourse.text = ac.onceDuration + "分钟/课";
        }
        detail.text = ac.content;

        // Anchoring the sprite's bottom 12 units below the description lets the sprite grow with
        // the length of the text.
        courseSprite.bottomAnchor.target = detail.transform;
        courseSprite.bottomAnchor.Set(0, -12);

        //强制排序
        courseSprite.enabled = false;
        courseSprite.enabled = true;

        if (result.list_tea!=null)
        {
            ShowTeachers(result.list_tea);
        }
        // ReSign runs 0.15 s later, after this frame's label and anchor changes.
        Invoke("ReSign", 0.15f);
    }

    //显示试听课时的老师
    void ShowTeachers(List<Teacher> ts)
    {
        // Parallel arrays: index i holds the texture slot and the image URL for ts[i]. ReSign
        // downloads from them.
        teacherImgs = new UITexture[ts.Count];
        teacherImgsPath = new string[ts.Count];
        for (int i = 0; i < ts.Count; i++)
        {
            GameObject teacher = NGUITools.AddChild(teachers.gameObject, teacherPrefab);
            teacherImgs[i] = teacher.transform.FindChild("Texture").GetComponent<UITexture>();
            teacherImgsPath[i] = ts[i].img;


            teacher.transform.FindChild("Label_TeacherName").GetComponent<UILabel>().text = ts[i].name;
            // The LabelControl on the prefab must hold at least two labels: characteristics go in
            // 0 and aptitude in 1.
            UILabel[] l = teacher.GetComponent<LabelControl>().labels;
            l[0].text = ts[i].characteristics;
            l[1].text = ts[i].aptitude;
            teacherPrefabs.Add(teacher);
        }
        SetPosTeachers(teacherPrefabs);
    }

    //设置老师的位置
    void SetPosTeachers(List<GameObject> teacherPrefabs)
    {
        if (teacherPrefabs.Count > 0)
        {
            List<int> teachersHeithts = new List<int>();
            foreach (GameObject item in teacherPrefabs)
            {
                teachersHeithts.Add(item.GetComponent<UIWidget>().height);
            }
            // Example with heights 100 and 80: the first row is centred at y = -50, and the second
            // at -50 - 50 - 40 = -140, so the rows meet edge to edge. Heights are halved with
            // integer division, so 101 gives 50.
            teacherPrefabs[0].transform.localPosition = new Vector3(0, -teachersHeithts[0] / 2, 0);
            UIWidget uiwiget = teacherPrefabs[0].GetComponent<UIWidget>();
            uiwiget.topAnchor.target = teachers.transform;
            // The first row's top tracks the container's top (relative 1). Each later row's top
            // tracks the previous row's bottom (relative 0).
            uiwiget.topAnchor.Set(1, 0);

            for (int i = 1; i < teacherPrefabs.Count; i++)
            {
                teacherPrefabs[i].transform.localPosition = new Vector3(0, teacherPrefabs[i - 1].transform.localPosition.y - teachersHeithts[i - 1] / 2 - teacherPrefabs[i].GetComponent<UIWidget>().height / 2, 0);
                 uiwiget = teacherPrefabs[i].GetComponent<UIWidget>();
                uiwiget.topAnchor.target = teacherPrefabs[i-1].transform;
                uiwiget.topAnchor.Set(0, 0);

            }
            // The container's bottom follows the last row, so its height spans all the teachers.
            // With no teachers, nothing is anchored.
            teachers.bottomAnchor.target = teacherPrefabs[teacherPrefabs.Count - 1].transform;
            teachers.bottomAnchor.Set(0, 0);
        }
    }


    void ReSign()
    {
        // Turning the page object off and on again re-runs the disable and enable handlers on it
        // and its children, which refreshes the layout.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        if (ac.imgs != null)
        {
            // The comma-separated URLs fill the texture slots in order. URLs beyond
            // bannarTexture.Length are ignored, and slots beyond the URL count are left untouched.
            // An exception while starting a download is logged as a warning, and the loop
            // continues.
            string[] banners = ac.imgs.Split(',');
            for (int i = 0; i < bannarTexture.Length; i++)
            {
                try
                {
                    if (i < banners.Length)
                    {
                        StartCoroutine(DownLoadPic.GetImg(banners[i], bannarTexture[i]));
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex.Message);
                }
            }
        }

        // teacherImgs stays null when the response had no teacher list, so no downloads start.
        if (teacherImgs != null)
        {
            for (int i = 0; i < teacherImgs.Length; i++)
            {
                StartCoroutine(DownLoadPic.GetImg(teacherImgsPath[i], teacherImgs[i]));
            }
        }
    }
}
