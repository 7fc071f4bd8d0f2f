/*
 * Holds one public integer, OreadyTime, and has no behaviour of its own.
 */
using UnityEngine;

public class TimeControler : MonoBehaviour
{
    public int OreadyTime;
}
