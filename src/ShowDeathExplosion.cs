/*
 * On entering the state, either spawns body-piece prefabs or frees and activates pieces already
 * under the owner, pushes each piece's rigidbody, and then destroys the owner. With the random
 * force, the horizontal sign can come from GetKickDirection, which reads the PlayerController on
 * the enemy object: its facing and its two most recent history positions. Both spawning paths run
 * before the destroy because they read the owner's transform and children. OnEnter is the only
 * entry point, so everything happens in a single frame.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

/// <summary>
/// This PlayMaker action spawns a determined amount of gameobjects and explodes them by applying a force to 
/// the rigidbodies of such instances.
/// This action is fully configurable, you must pass a minimum and a maximum explosion force the randomizer 
/// will be between these.
/// This action takes into account the player facing direction (left or right) to calculate the explosion force direction
/// </summary>
public class ShowDeathExplosion : FsmStateAction
{
    public FsmGameObject particleSystemObject;
    public EExplosionType explosionType;
    public FsmString existingPrefabsParent;
    public FsmVector3 explosionForce;
    [ArrayEditor(VariableType.GameObject)]
    public FsmArray bodyPieces;
    public FsmVector3 piecesSpawnEulerAngles;
    public FsmFloat ySpawnOffset;
    public FsmFloat explosionPowerMin;
    public FsmFloat explosionPowerMax;
    public FsmBool useHitDirection = true;
    public EDirection forceDirection;
    public FsmGameObject enemy;
    public FsmBool useMinAndMaxForce = true;
    public FsmBool considerPiecesMass = true;

    public enum EExplosionType
    {
        InstantiatePrefabs,
        EnableExistingPrefabs
    }

    public enum EDirection
    {
        PlayerFront,
        PlayerBack,
    }

    public override void Reset()
    {
        // Default range for the random force. Each axis rolls its own value between min and max,
        // inclusive at both ends.
        explosionPowerMin = 7;
        explosionPowerMax = 15;
    }

    public override void OnEnter()
    {
        if (explosionType == EExplosionType.InstantiatePrefabs)
        {
            SpawnPrefabs();
        }
        else
        {
            EnablePrefabs();
        }

        // Unity destroys the owner at the end of the frame. Pieces from EnablePrefabs survive only
        // because they were unparented first.
        Object.Destroy(base.Owner);
    }

    private void SpawnPrefabs()
    {
        // The particle effect is optional: a missing variable or an empty value skips it.
        if (particleSystemObject != null && particleSystemObject.Value != null)
        {
            GameObject instance = Object.Instantiate(particleSystemObject.Value, Owner.transform.position, Owner.transform.rotation);
            ParticleSystem particleSystem = instance.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Play();
            }
        }

        Vector3 spawnPosition = new Vector3(Owner.transform.position.x, Owner.transform.position.y + ySpawnOffset.Value, Owner.transform.position.z);
        for (int i = 0; i < bodyPieces.Length; i++)
        {
            // Each piece appears at the owner's position raised by ySpawnOffset. The look rotation
            // set here is replaced on the next line, because an unparented instance's
            // localRotation is its world rotation.
            GameObject instance = Object.Instantiate((GameObject)bodyPieces.Values[i], Owner.transform.position + new Vector3(0f, ySpawnOffset.Value, 0f), Quaternion.LookRotation(-Vector3.forward));
            instance.transform.localRotation = Quaternion.Euler(piecesSpawnEulerAngles.Value);
            Rigidbody rb = instance.GetComponent<Rigidbody>();
            // The force is an impulse on X and Y only, with each axis rolled separately. For
            // example, with min 7, max 15, an X roll of 10 and a kick of -1, X becomes -10. With
            // useHitDirection off, X is always positive.
            rb.AddForce(new Vector3(UnityEngine.Random.Range(explosionPowerMin.Value, explosionPowerMax.Value) * (useHitDirection.Value ? GetKickDirection() : 1f), UnityEngine.Random.Range(explosionPowerMin.Value, explosionPowerMax.Value), 0), ForceMode.Impulse);
        }
    }

    private void EnablePrefabs()
    {
        // The path is resolved relative to the owner. The pieces are the direct children of that
        // transform.
        Transform particleParent = Owner.transform.Find(existingPrefabsParent.Value);
        // The children are copied into a list first because the loop unparents them, which would
        // change the child set while it is being enumerated.
        var particles = particleParent.Cast<Transform>().Select(t => t.gameObject).ToList();
        foreach (GameObject particle in particles)
        {
            // These constraints let each piece move only in the XY plane and rotate only around Y.
            particle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionZ;
            // Detaching the piece keeps it alive when the owner is destroyed in OnEnter.
            particle.transform.parent = null;
            particle.SetActive(true);
            Rigidbody rb = particle.GetComponent<Rigidbody>();
            // The random branch always applies the kick direction, ignoring useHitDirection. The
            // other branch gives every piece the same explosionForce vector.
            if (useMinAndMaxForce.Value)
            {
                // Impulse lets heavier pieces move less. VelocityChange gives every piece the same
                // speed change whatever its mass.
                rb.AddForce(new Vector3(Random.Range(explosionPowerMin.Value, explosionPowerMax.Value) * GetKickDirection(), Random.Range(explosionPowerMin.Value, explosionPowerMax.Value), 0), considerPiecesMass.Value ? ForceMode.Impulse : ForceMode.VelocityChange);
            }
            else
            {
                rb.AddForce(explosionForce.Value, considerPiecesMass.Value ? ForceMode.Impulse : ForceMode.VelocityChange);
            }
        }
    }

    /// <summary>
    /// Returns the horizontal sign for the force. It returns 1 when the enemy has no
    /// PlayerController.
    /// </summary>
    private float GetKickDirection()
    {
        PlayerController player = enemy.Value.GetComponent<PlayerController>();
        PlayerController playerCtrl = Owner.GetComponent<PlayerController>();
        if (player != null)
        {
            float vel_x = player.positionHistory[1].x;
            float posX = player.positionHistory[0].x;
            // For example, if history[1].x is 3 and history[0].x is 5, Mathf.Sign(-2) gives -1.
            float kickDirection = Mathf.Sign(vel_x - posX);
            // These two checks force the sign to match the enemy's facing. This overrides the
            // movement sign; the PlayerBack flip below is applied afterwards.
            if (!player.isFacingRight && kickDirection > 0)
            {
                kickDirection *= -1;
            }
            if (player.isFacingRight && kickDirection < 0)
            {
                kickDirection *= -1;
            }
            // For example, an enemy facing right gives +1, and PlayerBack turns that into -1.
            if(forceDirection == EDirection.PlayerBack)
            {
                kickDirection *= -1;
            }

            if (kickDirection == 0)
            {
                if (player.isFacingRight)
                {
                    kickDirection = 1;
                }
                else
                {
                    kickDirection = -1;
                }
            }

            
            return kickDirection;
        }
        return 1;
    }
}
