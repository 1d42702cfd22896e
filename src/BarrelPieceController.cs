/*
 * Makes a Rigidbody piece deal a single hit to a player. Once the optional start delay has passed,
 * the first counted contact, by collision or trigger, turns damage off for good. If that contact's
 * object has a PlayerController that is not knocked out, is hittable and is grounded, a
 * ReactionData built from the inspector fields goes to that player's HitController.
 */
using UnityEngine;
using System.Collections;
using ZalveLor;

[RequireComponent(typeof(Rigidbody))]
public class BarrelPieceController : MonoBehaviour
{
    public float damageAmount;
    public string reactionName;
    public float collisionCheckDelay;
    public bool debug;
    
    /// <summary>
    /// Stays false until Start or the delay coroutine sets it, so early contacts are ignored
    /// without using up the hit.
    /// </summary>
    private bool _canCheck;
    private bool _allowDamage = true;
    private bool _drawPieceGizmos = true;

    private Vector3 _startPosition;

    public bool AllowDamage
    {
        get { return _allowDamage; }
    }
    
    void Start()
    {
        //Init values
        _startPosition = transform.position;

        //Init delay
        if (collisionCheckDelay == 0)
        {
            // Only a delay of exactly zero allows checks at once; a value of 0.5 ignores contacts
            // for half a second.
            _canCheck = true;
        }
        else
        {
            StartCoroutine(EnableCollisionCheck(collisionCheckDelay));
        }
    }

    IEnumerator EnableCollisionCheck(float time)
    {
        //Wait to allow the collision 
        yield return new WaitForSeconds(time);

        _canCheck = true;
    }

    void OnCollisionEnter(Collision other)
    {
        CheckSuccessfulImpact(other.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        CheckSuccessfulImpact(other.gameObject);
    }

    void CheckSuccessfulImpact(GameObject other)
    {
        //Check impact is not valid for this frame
        if (!_canCheck) 
            return;
        
        //Check impact is not valid
        if (!_allowDamage)
            return;

        if (debug)
            Debug.Log("BarrelPieceController - Impact with: " + other.name);

        //We have an impact with the scenario, so no more allowing damage
        if (other.layer == LayerMask.NameToLayer("Static"))
        {
            // A bounce off scenery ends the piece's damage, so it cannot hurt a player afterwards.
            _allowDamage = false;
        }
        else
        {
            PlayerController pc = other.GetComponent<PlayerController>();
            
            if (pc != null)
            {
                if (!pc.knockedOut && pc.hittable && pc.grounded)
                    this.TriggerReaction(other.GetComponentInParent<PlayerController>());
            }
            
            // Set after any other contact, whether or not a reaction fired, so a piece reacts at
            // most once.
            _allowDamage = false;
        }
    }

    void TriggerReaction(PlayerController target)
    {
        if (target == null)
        {
            if (debug)
                Debug.Log("BarrelPieceController - Target is null");
            
            return;
        }

        // The reaction goes to the first HitController under the player, with zero knockback and a
        // front-lower hit that breaks blocks.
        ZalveLor.HitController hController = target.GetComponentInChildren<ZalveLor.HitController>();

        //Trigger reaction
        hController.triggerReaction(new ReactionData()
            {
                blockBreak = true,
                damage = damageAmount,
                hitCollider = HitCollider.Position.FrontLower,
                knockback = Vector3.zero,
                reactionName = reactionName
            }, gameObject);

        if (debug)
            Debug.Log("BarrelPieceController - Barrel piece trigger reaction");
    }
    
    /// <summary>
    /// Gizmos to visualize the hit area
    /// </summary>
    public void OnDrawGizmos()
    {
        if (!_drawPieceGizmos)
            return;
        
        Gizmos.color = Color.red;
        // Drawn at the position stored in Start, not the current one.
        Gizmos.DrawWireCube(_startPosition, new Vector3(0.2f, 0.2f, 0.2f));
    }
}
