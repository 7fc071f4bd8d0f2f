/*
 * At start, finds the Share component on the object named Camera and routes clicks on this object
 * to ShowShareMenu.
 */
using UnityEngine;

public class ShareBtn : MonoBehaviour {

	// Use this for initialization
	public string contentText;
	private Share share;
	void Start () {
		share = GameObject.Find("Camera").GetComponent<Share>();
		UIEventListener.Get(gameObject).onClick = ShowShareMenu;
	}
	
	void ShowShareMenu(GameObject go){
	}
}
