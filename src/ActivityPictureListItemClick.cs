/*
 * Makes its game object open the second activity detail page, passing the id given by SetId.
 * Clicks before SetId has been called do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityPictureListItemClick : MonoBehaviour {
	private long? id;

	private void Start () {
		UIEventListener.Get(this.gameObject).onClick = Click;	
	}

	public void SetId(long id) {
		this.id = id;
	}

	private void Click(GameObject obj) {
		if(id != null) {
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("id", id);
			YXFrame.Instanse().ToPage("ActivityDetail/ActivityDetail2", dic);

			P.LogGreen(id);
		}
	}
}
