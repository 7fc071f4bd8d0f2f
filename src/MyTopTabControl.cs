/*
 * Turns a list of button objects into a tab strip: a click shows only the clicked button's first
 * child as the highlight and passes its list index to the ITopTabControlClicked most recently
 * given to SetTarget.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyTopTabControl : MonoBehaviour 
{
	public List<GameObject> topButtons;
	
	ITopTabControlClicked target;
	
	// Use this for initialization
	void Start () 
	{
		if(topButtons == null)
			return;
		
		for(int i = 0; i < topButtons.Count; i++)
		{
			UIEventListener.Get(topButtons[i]).onClick = Click;
		}
	}
	
	public void SetTarget(ITopTabControlClicked t)
	{
		target = t;
	}
	
	void Click(GameObject obj)
	{
		int index = topButtons.IndexOf(obj);
		
		for(int i = 0; i < topButtons.Count; i++)
		{
			topButtons[i].transform.GetChild(0).gameObject.SetActive(index == i);
		}
		
		if(target != null)
		{
			target.Selected(index);
		}
	}
}
