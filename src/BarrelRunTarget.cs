/*
 * Holds a PlayerController reference set in the Inspector; it has no behaviour.
 */
using UnityEngine;

public class BarrelRunTarget : MonoBehaviour
{
    public PlayerController runner;
}
