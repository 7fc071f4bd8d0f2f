/*
 * Adds a placeholder loading texture to its own object, sized by icon type and drawn one depth
 * below a given parent texture. ICON_None adds nothing.
 */
using UnityEngine;

public class ImageLoading : MonoBehaviour {
	public enum IconType{ ICON_BIG, ICON_SMALL, ICON_None };
	string iconName;
	int iconW;
	int iconH;
	void Start () {
        gameObject.name = "loadingObj";
        
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}

    public void showLoading(UITexture parentTexture,IconType iconType)
    {
        if(iconType!=IconType.ICON_None){
            if (iconType == IconType.ICON_BIG)
            {
                iconName = "Textures/loadingBig";
                iconW = 720;
                iconH = 365;
            }
            else if (iconType == IconType.ICON_SMALL)
            {
                iconName = "Textures/loadingSmall";
                iconW = 192;
                iconH = 125;
            }
     

            // Resources.Load returns null when no asset exists at the path, and the UITexture then
            // gets a null texture.
            Texture2D tex = (Texture2D)Resources.Load(iconName);
            UITexture go = gameObject.AddComponent<UITexture>();
            go.depth = parentTexture.depth - 1;
            go.SetDimensions(iconW, iconH);
            go.mainTexture = tex;
        }
	}
}
