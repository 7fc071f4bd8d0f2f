/*
 * Static page-navigation helper that plays the shared button sound when isPlaySound is true, then
 * passes path, data, subPageNoEffect and AddPageOnZero to YXFrame.ToPage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class PageJump
{
    public static void ToPage(string path, Dictionary<string, object> data = null,bool subPageNoEffect=false,bool isPlaySound = true, bool AddPageOnZero = false)
    {   
        if(isPlaySound)
        {
            ButtonAudio.Instanse().Play();
        }

        YXFrame.Instanse().ToPage(path, data,subPageNoEffect,AddPageOnZero);
    }
}
