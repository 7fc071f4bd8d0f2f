/*
 * Adds a back button and a fixed title label to the top bar on open.
 */
using UnityEngine;
using System.Collections.Generic;

public class AboutMain : YXPage
{

	public override void OnOpen(Dictionary<string,object> data = null)
	{
		AddTopBarChild("TopBtnBack");
		AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("关于艺讯");

	}


	
}
