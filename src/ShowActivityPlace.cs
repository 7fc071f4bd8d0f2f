/*
 * Builds a list of activity places once and copies the chosen address into the sign-up page's
 * place label, then hides the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowActivityPlace : MonoBehaviour {

	public GameObject activityPlacePrefab;
	
	private List<ActivityPlace> activityPlaceList ;
	
	public ActivitySignUp pageScript;
	
	public void init(List<ActivityPlace> list)
	{
		// Later calls are ignored once a list is stored.
		if(this.activityPlaceList != null)
			return ;
		activityPlaceList = list ;
		for(int i=0;i < activityPlaceList.Count ; i++)
		{
			GameObject gameObj = NGUITools.AddChild(this.gameObject,activityPlacePrefab);
			gameObj.GetComponent<UILabel>().text = activityPlaceList[i].addr ;
			// Copied per iteration so each click handler keeps its own place.
			ActivityPlace curPlace = activityPlaceList[i] ;
			UIEventListener.Get(gameObj).onClick = delegate(GameObject o){
				pageScript.place.text = curPlace.addr ;
				this.gameObject.SetActive(false);
			};
			
			Vector3 vacter = new Vector3(-218,0,0);
			
			// Rows sit 70 units apart going down from y 0, at x -218.
			vacter.y = (-70*i);
			gameObj.transform.localPosition = vacter;
			
		}
		
	}
	
}
