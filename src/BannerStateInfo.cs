/*
 * Holds a single inspector reference to a state object and has no behavior of its own.
 */
using UnityEngine;

public class BannerStateInfo : MonoBehaviour {
	public GameObject State;
}
