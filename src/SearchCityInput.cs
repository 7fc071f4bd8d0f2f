/*
 * Lets the user type a city name and keeps a history of matched cities. On open it loads the
 * stored history and the city table passed in data, flattens that table into one list, then polls
 * the top-bar input field every half second. An exact match adds the city to history and rebuilds
 * the grid of history rows. The first grid appears after half a second, and history is saved on
 * disable unless it was deleted.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchCityInput : YXPage
{   
	public GameObject cityList;
	public GameObject inputValue;
	public GameObject city;
	public GameObject historycityItem;
	public GameObject _historycityItem;
	public GameObject __historycityItem;
	public GameObject CityGrid;
	public UIGrid mGrid;
	/// <summary>
	/// Cities grouped under integer keys; init reads keys 0 to 25, so each of those must be
	/// present.
	/// </summary>
	public Dictionary<int ,string[]> allCity;
	public List<GameObject> historylist;
	private List<string> _allCity;
	public List<string> historyCity;
	public int i=0;
	/// <summary>
	/// IsCheckInput allows one match per input value: it is cleared after a match and set again
	/// only when the field is emptied. IsCheck marks history for saving; IsDelete blocks that save.
	/// </summary>
	public bool IsCheckInput,IsDelete,IsCheck,IsRead;
	SearchCityScript searchCityScript;
    
    
	
	public override void OnOpen(Dictionary<string,object> data)
	{
		// With no stored key the history starts empty; otherwise the stored list is loaded.
		if (!PlayerPrefs.HasKey ("historyCity"))
		{
			Debug.Log("No");
			historyCity = new List<string> ();
		}
		else
		{
			Debug.Log("Yes");
			historyCity = NativeStorage.GetObject<List<string>>("historyCity");
		}

		if (data.ContainsKey("SearchCityScript"))
		{
			searchCityScript = (SearchCityScript)data["SearchCityScript"];
		}

		IsCheck = false;
		IsCheckInput = true;
		IsDelete=false;
		IsRead = false;
		_allCity=new List<string>();
		// data must hold "allCity"; the indexer throws if the key is missing, and the cast fails
		// on another type.
		allCity = (Dictionary<int ,string[]>)data["allCity"];

		AddTopBarChild ("TopBtnBack");
		GameObject TopInputSearchCity = AddTopBarChild ("TopInputSearchCity");
		// The input child's collider is enabled and the bar's own collider disabled, so taps reach
		// the input field.
		TopInputSearchCity.transform.GetChild(0).GetComponent<BoxCollider>().enabled=true;
		inputValue = TopInputSearchCity.transform.GetChild(0).gameObject;//输入框
		TopInputSearchCity.GetComponent<BoxCollider>().enabled=false;
		StartCoroutine ("init");

		// Polling starts at once and repeats every 0.5 s; the first history grid is built once,
		// after 0.5 s.
		InvokeRepeating ("CheckInput", 0, 0.5f);
		Invoke ("ReadHistoryCity", 0.5f);
    }

	
	public void init()
	{
		
		// Flattens keys 0 to 25 in order, e.g. arrays of 3 and 2 names give 5 entries; a missing
		// key throws.
		for(int key=0;key<26;key++)
		{
			for(int i=0;i<allCity[key].Length;i++)
			{
				_allCity.Add(allCity[key][i]);
			}
        }
	}
	public void CheckInput()//检查用户输入的城市并匹配对比
	{	
		string result = inputValue.transform.GetComponent<UIInput>().value;
		// Only an exact, full match to a known city counts; partial text is ignored.
		if (_allCity.Contains (result))
		{
			// The entry "无" is skipped even though it is in the city list.
			if(result=="无")
			{
				return;
			}
            if (IsCheckInput)
			{
				// The old grid is destroyed and a fresh one placed at the same offset before the
				// history rows are refilled.
				Destroy(mGrid.gameObject);
				mGrid = NGUITools.AddChild(gameObject,CityGrid).GetComponent<UIGrid>();
				mGrid.transform.localPosition = new Vector3(0,-65,0);
				string str = result;
				// Duplicates are not checked, so matching the same city twice gives two rows.
				historyCity.Add(str);
				IsRead = true;
				IsCheckInput = false;
				IsCheck = true;
				Restart();
				mGrid.repositionNow = true;
				Debug.LogWarning(mGrid.transform.GetChild(0).transform.localPosition);

			}
        }
		else if (result == string.Empty)
		{
			if (city != null)
			{
				Destroy (city);
			}
			IsCheckInput = true;
		}
	}
	/// <summary>
	/// History rows are listed newest first because the loop runs from the end, e.g. [A, B, C]
	/// shows C, B, A, then the delete row.
	/// </summary>
	public void ReadHistoryCity()//读取历史记录 并且建立新表格
	{
		mGrid = NGUITools.AddChild(gameObject,CityGrid).GetComponent<UIGrid>();
		mGrid.transform.localPosition = new Vector3(0,-65,0);

        // Branches on the stored key rather than on the loaded list; without it a single "no
        // record" label is added instead.
        if (PlayerPrefs.HasKey("historyCity"))
		{
			for(int i = historyCity.Count-1;i>=0;i--)
			{
				GameObject city = NGUITools.AddChild(mGrid.gameObject,cityList);
				city.GetComponent<UILabel>().text = historyCity[i];
				city.GetComponent<UILabel>().fontSize=28;
				city.GetComponent<CityList>().searchCityScript=searchCityScript;

			}
            
			CreateHistory();

		}
		else
		{

			__historycityItem = NGUITools.AddChild(mGrid.gameObject,historycityItem);
			__historycityItem.GetComponent<UILabel>().text = "暂无记录";
			
		}
		// Runs after all rows exist, so the delete row's collider is included.
		AddYXBodyScrollViewDrag(mGrid.GetComponentsInChildren<BoxCollider> ());

	}

	/// <summary>
	/// Fills the current mGrid, newest first, plus the delete row; it does not create the grid, so
	/// the caller must supply a fresh one.
	/// </summary>
	public void Restart()//重新读取历史记录并更新
	{
		
		Debug.LogWarning(historyCity.Count);
		for(int i = historyCity.Count-1;i>=0;i--)
		{
			GameObject city = NGUITools.AddChild(mGrid.gameObject,cityList);
			city.GetComponent<UILabel>().text = historyCity[i];
			city.GetComponent<UILabel>().fontSize=28;
			city.GetComponent<CityList>().searchCityScript=searchCityScript;

		}
        
		CreateHistory();
		AddYXBodyScrollViewDrag(mGrid.GetComponentsInChildren<BoxCollider> ());

	}
	/// <summary>
	/// Click handler of the delete row: destroys the listed objects, drops the stored key, sets
	/// IsDelete so OnDisable will not write the list back, then leaves the page.
	/// </summary>
	public void DeleteHistory(GameObject go)//删除所有历史记录
	{
		Debug.Log ("Delete");
		for (int i=0;i<historylist.Count;i++)
		{
			Destroy (historylist[i]);
		}
		historylist.Clear();
		NativeStorage.DeleteKey("historyCity");
		IsDelete = true;
		YXFrame.Instanse().Back();
	}
	/// <summary>
	/// Saves only when a city was matched this visit and history was not deleted.
	/// </summary>
	protected override void OnDisable()//结束时保存历史记录
	{
		base.OnDisable();
		if (IsDelete == false)
		{
			if (IsCheck == true)
			{
				NativeStorage.PutObject("historyCity", historyCity);
			}
        }
	}
	/// <summary>
	/// Each call adds a new delete row as the grid's last child, wired to DeleteHistory, so it runs
	/// once per grid.
	/// </summary>
	public void CreateHistory()//新建删除历记录 同时添加命令
	{
		_historycityItem =NGUITools.AddChild(mGrid.gameObject,historycityItem);
		_historycityItem.GetComponent<UILabel>().fontSize=30;
		UIEventListener.Get(_historycityItem).onClick=DeleteHistory;
        
	}

}
