/*
 * Shows one of two menu objects and hides the other, so exactly one is active after select.
 */
using UnityEngine;

public class TBottomMenu : MonoBehaviour {

    public GameObject tHome;
    public GameObject tMsg;

    public enum TMenuItem
    {
        Home = 1,
        Msg = 2
    }

    public void select(TMenuItem item)
    {
        GameObject go;
        GameObject noSelectGo;
        // Unknown values are treated like Home: tHome is shown and tMsg is hidden.
        switch (item)
        {
            case TMenuItem.Home:
                go = tHome;                
                noSelectGo = tMsg;
                break;
            case TMenuItem.Msg:
                go = tMsg;                
                noSelectGo = tHome;
                break;     
            default:
                go = tHome;
                noSelectGo = tMsg;
                break;
        }        
        go.SetActive(true);
         noSelectGo.SetActive(false);
    }
}
