/*
 * An empty component, limited by DisallowMultipleComponent to one per game object.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
}
