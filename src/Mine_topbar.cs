/*
 * Refreshes the profile header each time it is enabled: the avatar, the display name, and click
 * handlers for the achievement and profile-info pages.
 */
using UnityEngine;

public class Mine_topbar : YXPage
{
    public GameObject MyAch;
    public GameObject MineInfo;
    public UILabel Name;               //用户名

    public UITexture Headphoto;

    void Start()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The avatar component is initialised only when a face image string is present and not
        // empty.
        if (UserAccountInformation.faceImg != null && UserAccountInformation.faceImg != string.Empty)
        {
            Headphoto.gameObject.GetComponent<HeadPhoto>().init();
        }
        // Falls back to contact only when name is null; an empty name is shown as is.
        if (UserAccountInformation.name == null)
        {
            Name.text = UserAccountInformation.contact;
        }
        else
        {
            Name.text = UserAccountInformation.name;
        }

        // Assignment replaces the handler, so repeated enables do not stack calls.
        UIEventListener.Get(MyAch).onClick = GotoAch;
        UIEventListener.Get(MineInfo).onClick = GotoMineInfo;
    }

    public void GotoAch(GameObject go)
    {
        YXFrame.Instanse().ToPage("Mine1.0/MyAch");
    }

    public void GotoMineInfo(GameObject go)
    {
        YXFrame.Instanse().ToPage("Mine1.0/MineInfo", null, false, false);
    }
    
}
