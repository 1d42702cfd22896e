/*
 * Trigger sensor that notices when a collider tagged Player that carries BarrelProperties enters.
 * It remembers that object and whether it is horizontal. Exit and both ISenseDestroyable callbacks
 * clear colliding and collidingInstance. Update keeps horizontal in sync with the last
 * BarrelProperties seen.
 */
using System;
using UnityEngine;

public class BarrelSensor : MonoBehaviour, ISenseDestroyable
{
    public string[] tags;

    public bool Colliding
    {
        // StillExists uses Unity's overloaded null check, which treats a destroyed component as
        // null. As a result, a barrel destroyed without an exit callback reads as not colliding.
        get { return colliding && StillExists(); }
        set { colliding = value; }
    }

    public bool colliding;

    public GameObject collidingInstance;
    public bool horizontal;

    private BarrelProperties m_BProps;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        // m_BProps is overwritten even when the lookup returns null, and that stops Update from
        // refreshing horizontal.
        m_BProps = other.GetComponent<BarrelProperties>();

        if (m_BProps != null)
        {
            colliding = true;
            collidingInstance = m_BProps.gameObject;
            horizontal = m_BProps.IsHorizontal;
        }
        else
        {
            colliding = false;
            collidingInstance = null;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any exiting collider clears the state, not only the stored one. m_BProps is kept, so
        // horizontal keeps tracking the last barrel.
        colliding = false;
        collidingInstance = null;
    }

    public void OnCollisionAborted(Collider other)
    {
        colliding = false;
        collidingInstance = null;
    }

    public void OnTriggerAborted(Collider other)
    {
        colliding = false;
        collidingInstance = null;
    }

    private void Update()
    {
        if (m_BProps != null)
        {
            horizontal = m_BProps.IsHorizontal;
        }
    }

    private bool StillExists()
    {
        try
        {
            if (m_BProps != null)
            {
                m_BProps.GetComponent<BarrelProperties>();
                return true;
            }
        }
        catch (NullReferenceException)
        {
            return false;
        }

        return false;
    }

    private bool TagFound(GameObject go)
    {
        foreach (var tag in tags)
        {
            if (CompareTag(tag))
            {
                BarrelProperties barrelProps = go.GetComponent<BarrelProperties>();
                return barrelProps != null;
            }
        }

        return false;
    }
}
