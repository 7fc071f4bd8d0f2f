/*
 * Plain inspector data for a tab: item count, grid, selection and open state.
 */
using UnityEngine;

public class TabInfo : MonoBehaviour
{    
    public int ItemCount;
    public UIGrid grid;
    public GameObject Select;
    public bool isOpen;
    public bool isFirst;
    public UISprite ArrowsDown;
}
