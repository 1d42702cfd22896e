/*
 * Thrown object that hits players reported by its child PlayerSensor and then returns itself to
 * the pool. Spawn sets the owner, which the sensor handler needs both to skip the thrower and to
 * name the offender. A found player is skipped when it is the owner, an Environment or Slime
 * character, dead, or at zero life or less; otherwise it receives reactionData, the impact sound
 * plays at the object's position, and explode particles come from the pool if a prefab is set.
 */
using ZalveLor;
using ZalveLor.Sensors;
using UnityEngine;

public class ThrowableController : MonoBehaviour
{
    public PlayerController owner;

    [Header("Motion")] public float torqueSpeed;
    public ForceMode forceMode;
    
    public bool spin;
    public float speed;

    [Header("Damage")] public ReactionData reactionData;
    
    [Header("Fx")] 
    public AudioClip impactSound;
    public GameObject explodeParticlesPrefab;
    
    [HideInInspector] public Vector3 torqueVector;
    [HideInInspector] public Vector3 pieceVelocity;
    
    private bool _allowDamage = true;
    private bool _canCheck;
    private Vector3 _startPosition;
    private bool _drawPieceGizmos = true;
    private const string LOG = "ThrowableController - ";

    private PlayerSensor _sensor;

    private void Awake()
    {
        // Cached in Awake because OnEnable subscribes to it, and Awake runs before OnEnable.
        _sensor = GetComponentInChildren<PlayerSensor>();
    }

    private void OnEnable()
    {
        _sensor.PlayerFound += OnPlayerFound;
    }

    private void OnDisable()
    {
        _sensor.PlayerFound -= OnPlayerFound;
    }

    /// <summary>
    /// Must be called before any hit, because OnPlayerFound reads owner.gameObject as the offender.
    /// </summary>
    public void Spawn(PlayerController ownerPlayer)
    {
        owner = ownerPlayer;
    }

    private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
    {
        if (e.player == owner)
        {
            return;
        }

        if (e.player.character == PlayerController.Character.Environment)
        {
            return;
        }
        
        if (e.player.character == PlayerController.Character.Slime)
        {
            return;
        }

        if (e.player.dead)
        {
            return;
        }

        if (e.player.life <= 0)
        {
            return;
        }

        e.player.TriggerReaction(reactionData, owner.gameObject);

        if (impactSound != null)
        {
            AudioManager.Instance.Play(impactSound, spawnPosition: gameObject.transform.position);
        }

        if (explodeParticlesPrefab != null)
        {
            PoolManager.instantiate(explodeParticlesPrefab, true, "Everything");
        }

        PoolManager.release(gameObject, "Everything");
    }
}
