/*
 * Navigates to the configured page path when its object is clicked. It can optionally recolor its
 * widget, using begin when enabled and end when clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageJumpOnClick : MonoBehaviour {
    public string path;
    public Dictionary<string, object> data;
    public bool changColor;
    public Color begin;
    public Color end;
    public bool isPlaySound = true;
   
    /// <summary>
    /// NGUI delivers OnClick as a message to the clicked object's components.
    /// </summary>
    void OnClick()
    { 
        if(changColor){
            // Both colors get full alpha here, so begin keeps its inspector alpha until the first
            // click.
            end.a = 1f;
            begin.a = 1f;
            GetComponent<UIWidget>().color = end;
        }        
        // Navigation always passes false for subPageNoEffect and leaves AddPageOnZero at its
        // default.
        if (path != null && path != string.Empty)
        {
            
              if(data==null)
                  PageJump.ToPage(path,null,false,isPlaySound);
              else
                  PageJump.ToPage(path,data,false,isPlaySound);                                        
        }
        else
        {
            Debug.LogWarning("Path is null");
        }
        
    }
    void OnEnable()
    {
        if (changColor)
        {
            GetComponent<UIWidget>().color = begin;
        }
    }
}
