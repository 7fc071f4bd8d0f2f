using UnityEngine;

/// <summary>
/// Holds the labels of a prefab so a page can fill them in order (teacher item: [0] 特点, [1] 资质).
/// </summary>
public class LabelControl : MonoBehaviour
{
    public UILabel[] labels;
}
