/*
 * Logs the object's layer by name whenever it differs from the previous frame's, polling
 * gameObject.layer each Update after storing it in Start.
 */
using UnityEngine;

public class LayerChangeDebug : MonoBehaviour
{
    int lastLayer;

    void Start()
    {
        lastLayer = gameObject.layer;
    }

    void Update()
    {
        var newLayer = gameObject.layer;
        if (newLayer != lastLayer)
        {
            Debug.Log($"Layer Change - {name} changed from {LayerMask.LayerToName(lastLayer)} to {LayerMask.LayerToName(newLayer)}");
        }
        lastLayer = newLayer;
    }
}
