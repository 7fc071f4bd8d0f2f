using UnityEngine;

/// <summary>
/// 选择项信息 on a selectable row or button: its id and value (e.g. a venue id and name, or the pay
/// type "alp"/"wx"), whether it is selected, the objects shown when selected or not, and the
/// colours of the two states. The pages that own the rows switch these.
/// </summary>
public class ItemInfo : MonoBehaviour
{
    public int ItemId;
    public string value;
    public bool isSelect;
    public GameObject Select;
    public GameObject UnSelect;
    public Color selectColor;
    public Color unSelectColor;
}
