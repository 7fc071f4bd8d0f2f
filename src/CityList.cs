/*
 * Handles a tap on a city entry. The label's name is looked up in the account's city table, and
 * the chosen id and name are stored and saved. The page then moves on according to the toPage
 * value that Start read from SearchCityScript.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityList : YXPage
{
	public GameObject SeracheCity;
	public GameObject item;
	public GameObject cityName;
	public List<Serachcity> _Serachcity;
	public Dictionary<string,long> cityRealition;
	int toPage;
	public SearchCityScript searchCityScript;

	long id;

	void Start()
	{
		// When the script is not assigned in the inspector (or by the search page), it is found on
		// a parent object.
		if (searchCityScript==null)
		{
			searchCityScript = this.GetComponentInParent<SearchCityScript>();
		}
		// Copied once, so later changes to SearchCityScript.toPage are not seen by TurnToHome.
		toPage = searchCityScript.toPage;

	}

    #region 城市切换
	public void TurntoHome()
	{
        SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
        string CityName = (item.GetComponent<UILabel>().text);
		cityRealition = UserAccountInformation.cityList;


		// Keys in the table carry a 市 or 区 suffix that the label text lacks. If neither key
		// matches, id keeps its previous value, which is 0 before any match.
		if (cityRealition.ContainsKey(CityName+ "市"))
		{
			id = (cityRealition[CityName + "市"]);
		}
		else if(cityRealition.ContainsKey(CityName+ "区"))
		{
			id = (cityRealition[CityName + "区"]);
		}


		UserAccountInformation.cityId = id;
		UserAccountInformation.currentCityName = CityName;
		ObletroTool.SaveCityIdToLocale();

        #region 进入主界面
        // Values under 2 go to the home page from the menu, or back otherwise. A value of 2 or
        // more opens the search results with ToPage set to 2.
        if (toPage < 2)
        {
            if (searchCityScript.isMenu)
            {
                PageJump.ToPage("Home/Home");
            }
            else
            {
                
                YXFrame.Instanse().Back();
                
            }
        }
        else
        {
            var param = new Dictionary<string, object>();
            param.Add("ToPage", 2);

            PageJump.ToPage("Home/SearchResultPage", param);
        }
        #endregion
    }

    #endregion
}
