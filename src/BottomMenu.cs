/*
 * Marks one of four bottom-menu entries as selected by showing its "Select" child and hiding its
 * "UnSelect" child.
 */
using UnityEngine;

public class BottomMenu : MonoBehaviour
{
	public GameObject goHome;
	public GameObject goOrg;
	public GameObject goChance;
	public GameObject goMine;
    public enum MenuItem
    {
        Home = 1,
        Org = 2,
        Chance = 3,
        Mine = 4
    }

    public void select(MenuItem item)
    {
        GameObject go;
        // Any value outside the enum falls back to Home. Only the chosen entry's children change;
        // the other entries keep whatever state they had.
        switch (item)
        {
            case MenuItem.Home:
                go = goHome;
                break;
            case MenuItem.Chance:
                go = goChance;
                break;
            case MenuItem.Org:
                go = goOrg;
                break;
            case MenuItem.Mine:
                go = goMine;
                break;
            default:
                go = goHome;
                break;
        }
        go.transform.FindChild("Select").gameObject.SetActive(true);
        go.transform.FindChild("UnSelect").gameObject.SetActive(false);
    }

}
