using UnityEngine;

public class ToUser : YXPage
{
	// Use this for initialization
	void Start ()
	{
		AddTopBarChild ("TopBtnBack");
		AddTopBarChild("TopTitle").GetComponent<TopTitle> ().SetTitle ("温馨提示");

	}
	
	
}
