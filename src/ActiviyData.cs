/*
 * Opens the ActivityDetail2 page with this item's id when it is clicked. index and img are only
 * stored here.
 */
using UnityEngine;

public class ActiviyData : MonoBehaviour
{
	[HideInInspector]
	public int index;
	[HideInInspector]
	public long id;
	[HideInInspector]
	public string img;

	private void OnClick()
	{
		System.Collections.Generic.Dictionary<string,object> loadData = new System.Collections.Generic.Dictionary<string, object>();
		loadData.Add("id", id);

		PageJump.ToPage("ActivityDetail/ActivityDetail2", loadData, false, true, false);
	}
}
