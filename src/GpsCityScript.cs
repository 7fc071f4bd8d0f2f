/*
 * Chooses the user's city once the city list is loaded. After three seconds with no current city
 * it opens the city-search page on the home screen. ChangeToPushCity takes a pushed location city,
 * or asks before replacing a different chosen one. All paths read and write the shared
 * UserAccountInformation city fields, and each path that settles the choice disables this
 * component, which stops Update from polling.
 */
using UnityEngine;

public class GpsCityScript : MonoBehaviour
{
	float appStartTime;

	/// <summary>
	/// 3秒后LOADING先走
	/// </summary>
	void Update ()
	{
		appStartTime = appStartTime + Time.deltaTime;
		// The timer keeps counting past three seconds, so this check runs every frame until
		// SelectCity resets it or the component is disabled.
		if (appStartTime >= 3)
		{
			if(UserAccountInformation.cityList != null && UserAccountInformation.currentCityName == null)
			{				
				SelectCity();
			}
		}
	}


	/// <summary>
	/// 如果别的界面通过推送把城市给设置了，就修改
	/// </summary>
	public void ChangeToPushCity()
	{
		if(string.IsNullOrEmpty(UIRootInit.rootInstance.PushCityName))
		{
			return;
		}

		if(UserAccountInformation.cityList == null)
		{
			return;
		}
		// With no city chosen yet, the pushed city is taken without asking.
		if(UserAccountInformation.currentCityName == null)
		{
			SetCityToGps();
		}
		//如果定位跟当前城市不一致，提示是否换
		else if(UserAccountInformation.cityList != null)
		{
			if(UserAccountInformation.cityId != null)
			{
				long? GpsID = ObletroTool.GetCityId(UIRootInit.rootInstance.PushCityName);
				long? CityID = UserAccountInformation.cityId;
				// Both ids are nullable, so if GetCityId returns null for the pushed name, it
				// still differs from a stored id and the prompt appears.
				if(GpsID != CityID)
				{
					ConfirmTip.Instanse().ShowConfirmTip("当前定位城市（" + UIRootInit.rootInstance.PushCityName + "）与选择城市不一致，是否更换城市", ResetCityToGps, false, null, CancelResetCitytoGps);
				}
			}
		}
	}

	/// <summary>
	/// 跳到选城市页面
	/// </summary>
	void SelectCity()
	{
		Debug.LogError("SelectCity");

		// Off the home page it returns before resetting the timer, so Update tries again on the
		// next frame.
		if (!IsHomePage())
		{
			return;
		}

		YXFrame.Instanse().HideLoading();
		// Resetting the timer makes the prompt come back every three seconds while no city has
		// been picked.
		appStartTime = 0;

		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary.Add("isMenu", true);
		YXFrame.Instanse().ToPage("Home/SearchCity", dictionary, false, false);

		YXFrame.Instanse().ShowMsgBox("请选择城市");
	}

	/// <summary>
	/// 将定位设置为当前城市
	/// </summary>
	void SetCityToGps()
	{
		Debug.LogError("SetCityToGps");

		UserAccountInformation.currentCityName = UIRootInit.rootInstance.PushCityName;
		UserAccountInformation.cityId = ObletroTool.GetCityId(UserAccountInformation.currentCityName);
		if (UserAccountInformation.cityId != null)
		{
			ObletroTool.SaveCityIdToLocale();
		}
		GameObject bcity;
		bcity = GameObject.Find("TopBtnCity(Clone)");
		if (bcity != null)
		{
			if (bcity.activeSelf == true)
			{
				bcity.GetComponent<TopBtnCity>().SetCity(UserAccountInformation.currentCityName);
			}
		}
		this.enabled = false;
	}

	void ResetCityToGps()
	{
		UserAccountInformation.currentCityName = UIRootInit.rootInstance.PushCityName;
		UserAccountInformation.cityId = ObletroTool.GetCityId(UserAccountInformation.currentCityName);
		if (UserAccountInformation.cityId != null)
		{
			ObletroTool.SaveCityIdToLocale();
		}
		GameObject bcity;
		bcity = GameObject.Find("TopBtnCity(Clone)");
		if(bcity != null)
		{
			if(bcity.activeSelf == true)
			{
				bcity.GetComponent<TopBtnCity>().SetCity(UserAccountInformation.currentCityName);
			}
		}
		if(IsHomePage())
			this.gameObject.GetComponent<Home>().RequestHotOrgInterface();

		this.enabled = false;
	}

	void CancelResetCitytoGps()
	{
		this.enabled = false;
	}

	private bool IsHomePage()
	{
		if (null != this.gameObject.GetComponent<Home>())
		{	return true;  }
		return false;
	}
}
