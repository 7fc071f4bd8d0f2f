/*
 * Exposes a public GotoInfoApply method that takes no arguments and has no body.
 */
using UnityEngine;

public class Edittopbar : MonoBehaviour
{

    public void GotoInfoApply()
    {
    }
}
