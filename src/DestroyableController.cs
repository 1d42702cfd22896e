/*
 * Tracks the ISenseDestroyable objects touching this object, keeping physical contacts and trigger
 * overlaps in separate lists. When this object is disabled or destroyed, it calls
 * OnCollisionAborted on each of them with its own collider. Awake caches the collider and Start
 * creates the lists, and the enter and exit callbacks keep those lists up to date.
 */
using System.Collections.Generic;
using ZalveLor;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DestroyableController : MonoBehaviour
{
    /// <summary>
    /// These lists are serialized for viewing, but Start replaces whatever they held with new empty
    /// lists.
    /// </summary>
    [SerializeField]
    private List<ISenseDestroyable> _colliders;
    [SerializeField]
    private List<ISenseDestroyable> _triggers;

    private Collider _trigger;
    private Collider _collider;
    

    private void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    // Use this for initialization
	private void Start ()
	{
	    _colliders = new List<ISenseDestroyable>();
	    _triggers = new List<ISenseDestroyable>();
	}

    private void OnCollisionEnter(Collision other)
    {
        ISenseDestroyable sd = other.gameObject.GetComponent<ISenseDestroyable>();

        if (sd != null)
        {
            // Entries are not deduplicated. Two enter events from the same object add it twice,
            // and each exit removes one copy.
            _colliders.Add(sd);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        ISenseDestroyable sd = other.gameObject.GetComponent<ISenseDestroyable>();

        if (sd != null)
        {
            _triggers.Add(sd);
        }
    }

    private void OnCollisionExit(Collision other)
    {
        ISenseDestroyable sd = other.gameObject.GetComponent<ISenseDestroyable>();

        if (sd != null)
        {
            _colliders.Remove(sd);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        ISenseDestroyable sd = other.gameObject.GetComponent<ISenseDestroyable>();

        if (sd != null)
        {
            _triggers.Remove(sd);
        }
    }

    /// <summary>
    /// The early returns cover calls made before Awake or Start has run. Both lists receive the
    /// same call with this object's collider.
    /// </summary>
    private void SendMessages()
    {
        if (_collider == null) return;
        if (_colliders == null) return;
        

        foreach (ISenseDestroyable sd in _colliders)
        {
            sd.OnCollisionAborted(_collider);
        } 
        
        foreach (ISenseDestroyable sd in _triggers)
        {
            sd.OnCollisionAborted(_collider);
        }
    }
    
    /// <summary>
    /// This runs on both disable and destroy, and the lists are never cleared, so a destroy after a
    /// disable notifies any entries still listed a second time.
    /// </summary>
    private void OnDestroy()
    {
        SendMessages();
    }

    private void OnDisable()
    {
        SendMessages();
    }
}
