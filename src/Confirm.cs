/*
 * Adds a back button and a terms-and-privacy title to the top bar on open.
 */
using UnityEngine;
using System.Collections.Generic;

public class Confirm : YXPage
{
	
	public override void OnOpen(Dictionary<string,object> data = null)
	{
		AddTopBarChild ("TopBtnBack");
		AddTopBarChild("TopTitle").GetComponent<TopTitle> ().SetTitle ("使用条款和隐私政策");

	}

	
}
