/*
 * Drives an update prompt. SetLabel fills in the button texts, title and message. "Now" starts a
 * download through the DownloadText component on the AudioSource object, while "Next" and "Close"
 * quit the application.
 */
using UnityEngine; 
public class UpdateVersion : MonoBehaviour {
	
	//当前场景更新
	public GameObject Now;
	//下一场景更新
	public GameObject Next;
	//关闭
	public GameObject Close;
	
	//提示文本
	public UILabel  textLabel;
	//类型标题
	public UILabel  titleLabel;
	//进度条的进度
	public UILabel  processBar;
	//是否只显示yes
	public bool  flag=false;
	// Use this for initialization
	void Start () {
		transform.localPosition=new Vector3(0f, -2f, 0f);
		// When flag is true, none of the three buttons is wired and clicks do nothing.
		if(!flag)
		{
			UIEventListener.Get(Now).onClick = NowClick;
			UIEventListener.Get(Next).onClick = NextClick;
			// Closing uses the same handler as "Next", so it also quits.
			UIEventListener.Get(Close).onClick = NextClick;
		}
	}
	private void NowClick(GameObject go){
		GameObject.Find("AudioSource").GetComponent<DownloadText>().OnperUrl();
	}
	
	private void NextClick(GameObject go){
		
		Application.Quit();
	}
	//设置文本框的字体
	public void SetLabel(string leftBtnName,string rightBtnName, string title,string content){
		// Each button needs a child named "Label" holding its text.
		this.Now.transform.FindChild("Label").GetComponent<UILabel>().text		= leftBtnName;
		this.Next.transform.FindChild("Label").GetComponent<UILabel>().text		= rightBtnName;
		this.textLabel.text = content;
		this.titleLabel.text= title;
	}

}
