/*
 * Holds a reference to the player controller set as this object's grabber.
 */
using UnityEngine;

public class GrabTarget : MonoBehaviour {
	public PlayerController grabber;
}
