using UnityEngine;

/// <summary>
/// Top bar edit button holder; MineAlbum uses the first child as the click target.
/// </summary>
public class TopEditAlbum : MonoBehaviour
{
    public GameObject Btn;
    // Use this for initialization
    void Start()
    {

    }
}
