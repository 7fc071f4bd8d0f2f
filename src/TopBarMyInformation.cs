/*
 * Top bar of the user's own pages. It shows the name and avatar, moves between the main page and
 * the collection through two toggles, and opens the information editor.
 */
using UnityEngine;

public class TopBarMyInformation : MonoBehaviour
{
    public enum MenuItem
    {
        MyMainPage = 1,
        MyCollection = 2,
    }

    public UILabel lab_name;
    public UITexture texture_user;
    public UIToggle[] toggles;
    public GameObject setMoreInformation;
    Vector2 startPos;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(this.setMoreInformation).onClick = TrunToSetInformation;
        for (int i = 0; i < toggles.Length; i++)
        {
            // += adds the handler. It reads toggles[0].value rather than the clicked toggle, so
            // the route always follows the first toggle's state.
            UIEventListener.Get(toggles[i].gameObject).onClick += TrunToOtherPage;
        }
    }

    void TrunToOtherPage(GameObject go)
    {
        if (toggles[0].value)
        {
            PageJump.ToPage("My_MainPage", null, false, true, false);
        }
        else
        {
            PageJump.ToPage("Mine/MineCollect", null, false, true, false);
        }
    }

    void TrunToSetInformation(GameObject go)
    {
        PageJump.ToPage("Mine/MineInformation", null, false, true, false);
    }

    public void SetUser(string userName, Texture2D userTexture)
    {
        lab_name.text = userName;
        texture_user.mainTexture = userTexture;
    }
    /// <summary>
    /// Sets both toggles explicitly; enum values other than the two listed change nothing.
    /// </summary>
    public void select(MenuItem item)
    {
        switch (item)
        {
            case MenuItem.MyMainPage: toggles[0].value = true; toggles[1].value = false; break;
            case MenuItem.MyCollection: toggles[0].value = false; toggles[1].value = true; break;
        }
    }
}
