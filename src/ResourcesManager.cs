/*
 * Loads assets from Resources. Page, bottom bar and top bar prefab names get a fixed folder prefix
 * and are then passed to one generic loader.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public class ResourcesManager
{
	private static string pagePrefabsPrefix = "PagePrefabs/";
	private static string bottomPrefabsPrefix = "CommonPrefabs/YXBottombar/";
	private static string topPrefabsPrefix = "CommonPrefabs/YXTopbar/";
    
    public static T LoadResource<T>(string resourceName) where T:Object
	{
		
		T res = Resources.Load<T>(resourceName);
		// A missing asset is reported through P.LogError, which logs even while P is disabled, and
		// null is still returned to the caller.
		if (res == null) {
			P.LogError("res does not exist at :" + resourceName);
		}
		return res;
	}
	
	public static GameObject GetPagePrefab(string path){
		string pagename = pagePrefabsPrefix + path;
		return LoadResource<GameObject>(pagename);
	}
	
	public static GameObject GetBottomPrefab(string path){
		string pagename = bottomPrefabsPrefix + path;
		return LoadResource<GameObject>(pagename);
	}
	
	public static GameObject GetTopPrefab(string path){
		string pagename = topPrefabsPrefix + path;
		return LoadResource<GameObject>(pagename);
	}
	
}
