/*
 * Logs a message whenever a collider on this object is switched on or off, by storing each
 * collider's enabled flag in Start and comparing it every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ColliderEnabledDebug : MonoBehaviour
{
    Dictionary<Collider, bool> lastEnabled;

    void Start()
    {
        lastEnabled = GetComponents<Collider>().ToDictionary(coll => coll, coll => coll.enabled);
    }

    void Update()
    {
        // The keys are copied first because the loop writes back into the dictionary while going
        // through them.
        var current = lastEnabled.Keys.ToList();
        foreach (var coll in current)
        {
            if (coll.enabled != lastEnabled[coll])
            {
                Debug.Log($"Collider enabled - {name} changed from {lastEnabled[coll]} to {coll.enabled}");
            }
            lastEnabled[coll] = coll.enabled;
        }
    }
}
