/*
 * Trigger callbacks keep isWall set to whether the collider touching this trigger carries one of
 * wallTags. Each enter or stay overwrites the flag with the latest collider's result, and any exit
 * clears it.
 */
using UnityEngine;

public class WallSensor : MonoBehaviour {
    public string[] wallTags;

    public bool isWall;

    private void OnTriggerStay(Collider other) {
        isWall = IsWall(other.tag);
    }

    private void OnTriggerEnter(Collider other) {
        isWall = IsWall(other.tag);
    }

    private void OnTriggerExit(Collider other) {
        isWall = false;
    }

    private bool IsWall(string tag) {
        foreach (var wt in wallTags) {
            if (wt == tag) {
                return true;
            }
        }
        return false;
    }
}
