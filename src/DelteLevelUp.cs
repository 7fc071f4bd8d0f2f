/*
 * Destroys its own GameObject three seconds after Start, through a string-named Invoke of Delte.
 */
using System;
using UnityEngine;

public class DelteLevelUp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Invoke("Delte", 3);
    }
    public void Delte()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
