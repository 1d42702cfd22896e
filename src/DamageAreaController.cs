/*
 * Spawns a damage zone that, unless its lifespan is infinite, returns itself to the pool after
 * lifespan seconds. Start takes particle instances from the pool at its position, can sync their
 * duration and looping to the lifespan, and schedules DoDamage and optionally TriggerReaction on
 * repeating timers. DoDamage rebuilds the list of players in range, and TriggerReaction reuses
 * that list, so reactions only reach players caught by the latest damage pass. Until a
 * Ground-tagged trigger is entered, FixedUpdate slides the zone and its particles downward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor;

public class DamageAreaController : MonoBehaviour
{
    [Header("Data")]
    public float lifespan;
    public bool infiniteLifespan;
    public GameObject[] particleSystemPrefabs;
    public float damageFrequency;
    public float damageAmount;
    public float damageRadius;
    public float damageStartDelay;
    public string reactionName;
    public float reactionFrequency;
    public float reactionStartDelay;
    public bool debug;

    /// <summary>
    /// Added once per FixedUpdate without deltaTime, so it is a distance per physics step.
    /// </summary>
    [Tooltip("This is used if the barrel explodes away from the ground and the explosionhas to fall towards it (because physics, you know, lol)")]
    public float moveSpeed;


    public static readonly string LOG = "[DamageAreaController] - ";



    /// <summary>
    /// Pad rumble settings that DoDamage applies to each damaged player when enable is true.
    /// Characters in excludedCharacters are skipped entirely and take neither damage nor rumble.
    /// </summary>
    [Header ("Vibration")]
    public bool enable;
    public float lowIntensity = 0.2f;
    public float highIntensity = 0.2f;
    public float duration = 0.15f;
    public PlayerController.Character[] excludedCharacters;
    /// <summary>
    /// When true, the particle prefabs keep their own duration and looping instead of following
    /// lifespan and infiniteLifespan.
    /// </summary>
    public bool dontSetParticlesDuration;

    private float _timePassed;
    private List<PlayerController> _damagedPlayers;
    private bool _allowMotion = true;
    private Vector3 _target;
    private List<GameObject> _spawnedParticleSystems;

    // Use this for initialization
    private void Start()
    {
        _spawnedParticleSystems = new List<GameObject>();
        _damagedPlayers = new List<PlayerController>();

		// setup end time
        if (!infiniteLifespan)
        {
            StartCoroutine(DestroyWithDelay());
        }

		// setup particle systems
        foreach (var ps in particleSystemPrefabs)
        {
            // Instances come from the pool group "Everything", the same group DestroyWithDelay
            // releases this zone into.
            var psInstance = PoolManager.instantiate(ps, true, "Everything");
            psInstance.transform.position = transform.position;

            _spawnedParticleSystems.Add(psInstance);

            var particle = psInstance.GetComponentInChildren<ParticleSystem>();
            // The system is stopped first because Unity does not allow changing main.duration
            // while a system is playing.
            particle.Stop();
            if (!dontSetParticlesDuration) {
                var main = particle.main;
                main.duration = lifespan;
                main.loop = infiniteLifespan;
            }
            
            
            particle.Play();
        }

		// invoke repeating behaviors
        InvokeRepeating("DoDamage", damageStartDelay, damageFrequency);
        // Reactions run on their own delay and frequency and act on whatever player list the most
        // recent DoDamage left behind.
        if (!string.IsNullOrEmpty(reactionName))
        {
            InvokeRepeating("TriggerReaction", reactionStartDelay, reactionFrequency);
        }
    }

    private void FixedUpdate()
    {
        if (_allowMotion)
        {
            MoveDown();
        }
    }

    private IEnumerator DestroyWithDelay()
    {
        yield return new WaitForSeconds(lifespan);
        // Both repeating timers are cancelled before the object goes back to the pool.
        CancelInvoke();
        PoolManager.release(gameObject, "Everything");
    }

    private void DoDamage()
    {
        // A capsule whose two end points are the same acts as a sphere of damageRadius. The query
        // skips colliders without a PlayerController, excluded characters, and players that are
        // dead, at zero life or inactive. The result replaces the previous list.
        _damagedPlayers = Physics.OverlapCapsule(transform.position, transform.position, damageRadius)
            .Where(c => c.GetComponent<PlayerController>() != null)
            .Select(c => c.GetComponent<PlayerController>()).Where(c => !excludedCharacters.Contains(c.character))
            .Where(p => !p.dead && p.life > 0 && p.gameObject.activeSelf)
            .ToList();

        foreach (PlayerController player in _damagedPlayers)
        {
            // Damage is applied before the vibration check, so turning off enable removes only the
            // rumble.
            player.life -= damageAmount;

            if (!enable)
            {
                continue;
            }

            var inputController = player.inputCtrl as InputController;

            // A null reference thrown while vibrating is logged, and the loop goes on to the
            // remaining players.
            try
            {
                if (inputController != null)
                {
                    inputController.vibrate(lowIntensity, highIntensity, duration);
                }
            }
            catch (System.NullReferenceException)
            {
                Debug.LogError("Pad vibration problem");
            }
        }
    }

    /// <summary>
    /// This is used to send the player to the ground if it was damaged
    /// </summary>
    private void TriggerReaction()
    {
        // Players outside the last damage pass are never considered. Of those, only grounded,
        // hittable players who are not knocked out react, with zero damage and no knockback.
        var affectedPlayers = _damagedPlayers
            .Where(p => p.grounded)
            .Where(p => p.hittable)
            .Where(p => !p.knockedOut);

        foreach (PlayerController player in affectedPlayers)
        {
            var hitController = player.GetComponentInChildren<HitController>();
            hitController.triggerReaction(new ReactionData()
            {
                blockBreak = true,
                damage = 0,
                hitCollider = HitCollider.Position.FrontLower,
                knockback = Vector3.zero,
                reactionName = reactionName
            }, player.gameObject);
        }
    }

    private void MoveDown()
    {
        // The particle instances are shifted by the same step so they stay lined up with the zone.
        transform.position += Vector3.down * moveSpeed;

        foreach (var ps in _spawnedParticleSystems)
        {
            ps.transform.position += Vector3.down * moveSpeed;
        }
    }

    private void OnDrawGizmos()
    {
        if (!debug) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, damageRadius);
    }

    /// <summary>
    /// Once a Ground-tagged trigger is touched the zone stops moving, and nothing in this class
    /// turns motion back on.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            if (debug) Debug.Log("Colliding with ground");
            _allowMotion = false;
        }
    }
}
