/*
 * Drives a four-tab bottom bar. Start wires the clickable child of each tab to a navigation
 * handler, SetLabel writes the captions, and select highlights one tab. Helper and Mine require
 * login: without it a button sound plays and the login page opens 0.2 s later with the target page
 * path. A static dictionary holds per-tab parameters shared by every bar instance; SetParam writes
 * it and the static GetParam reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BottomMenuBar : MonoBehaviour {


    /// <summary>
    /// Created lazily on the first SetParam call; until then GetParam treats it as "no parameters".
    /// </summary>
    private static Dictionary<MenuBarItem, Dictionary<string, object>> pageParam = null;

    public enum MenuBarItem
    {
        Home = 1,
        Helper = 2,
        Activity = 3,
        Mine = 4
    }
    

    public GameObject goHome;
    public GameObject goHelper;
    public GameObject goActivity;
    public GameObject goMine;

    public List<UILabel> labelList;
    void Awake()
    {
        SetLabel();
    }

    public void Start()
    {
        // Each tab's click target is its second child (index 1). Assigning onClick replaces any
        // earlier handler rather than adding another one.
        UIEventListener.Get(goHome.transform.GetChild(1).gameObject).onClick = GoHome;
        UIEventListener.Get(goHelper.transform.GetChild(1).gameObject).onClick = GoHelper;
        UIEventListener.Get(goActivity.transform.GetChild(1).gameObject).onClick = GoActivity;
        UIEventListener.Get(goMine.transform.GetChild(1).gameObject).onClick = GoMine;

        SetLabel();     
    }

    /// <summary>
    /// Consecutive index pairs hold the normal and selected captions for Home, Helper, Activity and
    /// Mine in that order, so labelList needs at least eight entries. This runs in both Awake and
    /// Start.
    /// </summary>
    void SetLabel()
    {       
            //首页正常状态
            labelList[0].text = "首页";
            //首页被选中
            labelList[1].text = "首页";
            //艺助正常状态
            labelList[2].text = "趣学";
            //艺助被选中
            labelList[3].text = "趣学";
            //活动正常状态
            labelList[4].text = "活动";
            //活动被选中
            labelList[5].text = "活动";
            //我的正常状态
            labelList[6].text = "我的";
            //我的被选中
            labelList[7].text = "我的";
    }


	public void select(MenuBarItem item)
	{
        GameObject go;
		// Unknown values fall back to Home; only the chosen tab's children are changed.
		switch (item) {
		case MenuBarItem.Home:
				go = goHome;
				break;
		case MenuBarItem.Helper:
				go = goHelper;
				break;
		case MenuBarItem.Activity:
				go = goActivity;
				break;
		case MenuBarItem.Mine:
				go = goMine;
				break;
            default:
                go = goHome;
                break;
		}

		go.transform.FindChild("Select").gameObject.SetActive(true);
		go.transform.FindChild("UnSelect").gameObject.SetActive(false);
	}

    private void GoHome(GameObject go)
    {
        YXFrame.Instanse().ToPage("Home/Home", null, false, false);
    }

     void GoHelper(GameObject go)
    {
        if (!UserAccountInformation.isLogin)
        {
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            // Invoke finds the method by its string name, so the string must match
            // LevelInvokingHelper exactly.
            Invoke("LevelInvokingHelper",0.2f);
            return;
        }
        YXFrame.Instanse().ToPage("StudyHepler/StudyHelper", null, false, false);
    }
    void LevelInvokingHelper()
    {
        ObletroTool.ShowLoginpage(new Dictionary<string, object> { { "pagePath","StudyHepler/StudyHelper"} });
    }
    void GoActivity(GameObject go)
    {
        YXFrame.Instanse().ToPage("Activity/ActivityMainPage", null, false, false);
    }

    void GoMine(GameObject go)
    {
        string pageName;    
            pageName = "My_MainPage";
        // Uses the same login gate as GoHelper, and passes "My_MainPage" to the login page as the
        // target path.
        if (!UserAccountInformation.isLogin)
        {
            SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
            Invoke("LevelInvokingMyMainpage", 0.2f);
            return;
        }
        YXFrame.Instanse().ToPage(pageName,null, false, false);
    }
    void LevelInvokingMyMainpage()
    {
        ObletroTool.ShowLoginpage(new Dictionary<string, object> { { "pagePath", "My_MainPage" } });
    }

    /// <summary>
    /// 设置底部菜单栏对应项需要的参数
    /// </summary>
    /// <param name="item">更新底部菜单栏对应的项</param>
    /// <param name="param">参数</param>
    public void SetParam(MenuBarItem item, Dictionary<string, object> param)
    {
        if (pageParam == null)
        {
            pageParam = new Dictionary<MenuBarItem, Dictionary<string, object>>();
        }

        // An existing key has its dictionary replaced. A null param is stored as is and later
        // returned as null.
        if (!pageParam.ContainsKey(item))
        {
            pageParam.Add(item, param);
        }
        else
        {
            pageParam[item] = param;
        }

    }
    /// <summary>
    /// 获取底部菜单栏对应项需要的参数
    /// </summary>
    /// <param name="item">底部菜单栏对应的项</param>
    public static Dictionary<string, object> GetParam(MenuBarItem item)
    {
        // Returns null both when nothing was ever set and when this item has no entry.
        if (pageParam != null && pageParam.ContainsKey(item))
        {
            return pageParam[item];
        }

        return null;
    }
}
