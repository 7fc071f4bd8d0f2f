/*
 * Shows the current city name and opens the city picker when the icon is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopBtnCity : MonoBehaviour {
	//设置城市名称
	public UILabel lab;

	public bool isMenu = false;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(transform.FindChild("Icon").gameObject).onClick = CityClick;
	}
	
	public void SetCity (string name) {
		// A null name keeps the current text.
		if (name != null) {
			lab.text = name;
		}
	}
	
	/// <summary>
	/// Refreshes the name on each enable, so it reflects a city picked elsewhere.
	/// </summary>
	public void OnEnable()
	{
		if (UserAccountInformation.currentCityName != null) {
			lab.text = UserAccountInformation.currentCityName;	
		}	
	}
	
	/// <summary>
	/// isMenu is passed on to the city page.
	/// </summary>
	private  void  CityClick (GameObject go) {
		Dictionary<string,object>dic = new Dictionary<string,object>();
		dic.Add("isMenu" , isMenu);
		
		PageJump.ToPage("Home/SearchCity", dic, false, true, false);
	}
}
