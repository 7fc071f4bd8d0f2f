using UnityEngine;

/// <summary>
/// Forget password.
/// </summary>

public class ForgetPassword : YXPage {
	//忘记密码页面的提交按钮
	public GameObject commitButton;
	// Use this for initialization

	void Start () {
		// Adds the page title to the top bar once the page starts.
		AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("忘记密码");
	}
}
