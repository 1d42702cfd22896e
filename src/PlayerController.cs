/*
 * Runs one player or enemy character: Awake collects the character's sub-controllers, PlayMaker
 * state machines and scene managers, and picks the skin version from the save game. Update records
 * the last two positions, facings and velocities, and derives per-axis movement directions from
 * them. The life setter clamps health and raises change events, and drives the dead setter. On
 * death, the dead setter credits the killer's score, disables attack hit boxes and then either
 * explodes the character or sends DEATH to the reactions FSM, waiting for landing if the character
 * is airborne. Coins and bullets, hit edges, facing and version changes are published as events,
 * and the FSMs share GameObject, Enum and Vector3 values through keyed dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using ZalveLor.CharacterSpecific;
using ZalveLor.NewZalveLor.Scripts.Controllers;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using ZalveLor.SaveGame;
using ZalveLor.Sensors;
using Spine.Unity;
using Spine.Unity.Modules;
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using RangeAttribute = UnityEngine.RangeAttribute;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody))]
[DisallowMultipleComponent]
[SelectionBase]
public class PlayerController : ZalveLor.EntityCtrl
{
    /// <summary>
    /// Raised by setAboutToHit only when aboutToHit changes from false to true; AfterHit is raised
    /// only on the change from true to false.
    /// </summary>
    public event EventHandler<HitEventArgs> BeforeHit;

    public event EventHandler<HitEventArgs> AfterHit;

    /// <summary>
    /// Both life events carry loss as old minus new life, clamped to plus or minus maxLife. It is
    /// positive for damage and negative for healing. LifeChanging fires before the new value is
    /// stored and LifeChanged fires after it.
    /// </summary>
    public event EventHandler<LifeChangingEventArgs> LifeChanging;

    public event EventHandler<LifeChangedEventArgs> LifeChanged;

    /// <summary>
    /// Raised by Die, which the dead setter calls when the character first dies, and which Explode
    /// calls if the character is not already dead.
    /// </summary>
    public event Action<PlayerController> Death;

    public event EventHandler Respawned;

    /// <summary>
    /// Raised from UpdateFacingHistory in any Update where facing differs from the previous Update.
    /// </summary>
    public event EventHandler FacingChanged;

    public event EventHandler<MoveEventArgs> PerformingSpecialMove;

    public event EventHandler<CoinCollectedEventArgs> CoinCollected;

    public event EventHandler<PlayerVersionChangedEventArgs> PlayerVersionChanged;

    /// <summary>
    /// Raised only when the assigned count differs from the current one, before the new value is
    /// stored, so handlers get both the old and the new count.
    /// </summary>
    public event EventHandler<BulletsCountChangedEventArgs> BulletsCountChanged;

    public new Rigidbody rigidbody { get; private set; }

    public BaseInputController inputCtrl { get; private set; }

    public InputController SpecificInputCtrl { get; private set; }

    public StancesCtrl StancesCtrl { get; private set; }

    public DashCtrl DashCtrl { get; private set; }

    public JumpCtrl JumpCtrl { get; private set; }

    public TechCtrl TechCtrl { get; private set; }

    public GrabCtrl GrabCtrl { get; private set; }

    public ParryCtrl ParryCtrl { get; private set; }

    public RollCtrl RollCtrl { get; private set; }

    public ZalveLor.Player.ItemSlot ItemSlot { get; private set; }

    public EdgeDetectionCtrl EdgeDetectionCtrl { get; private set; }

    public AdrenalineCtrl AdrenalineCtrl { get; private set; }

    public GroundChecker GroundChecker { get; private set; }

    public AITargetCtrl AICtrl { get; private set; }

    public FatalityWeaponSlotCtrl FatalityWeaponSlot { get; private set; }

    public ComboController ComboCtrl { get; private set; }

    public SpecialMovesFsmCtrl SpecialMovesCtrl { get; private set; }

    public HealCtrl HealCtrl { get; private set; }

    public HitController HitCtrl { get; private set; }


    public Character character;

    public CharacterDefinition characterDefinition;

    public int playerID;

    /// <summary>
    /// While true, writes to both life and dead are ignored. SetSpawnInvincibility holds it true
    /// for five frames.
    /// </summary>
    public bool spawnInvincible;

    public float jumpMultiplier = 15;

    public GameObject[] LastHitPlayers { get; set; }

    public NavMeshAgent navMeshAgent { get; private set; }

    public PlayMakerFSM actionsFsm { get; private set; }

    public PlayMakerFSM reactionsFsm { get; private set; }

    /// <summary>
    /// Reads the Vector2 FSM variable "speedMultiplier" from the action FSM on every access; the
    /// cast to Vector3 leaves z at 0.
    /// </summary>
    public Vector3 speedMultiplier
    {
        get
        {
            return (Vector3) actionsFsm.FsmVariables.GetFsmVector2("speedMultiplier").Value;
        }
    }

    public bool enableFacing = true;

    public bool senseMe = true;

    public Animator SkeletonShakeAnimator { get; private set; }

    public Collider MainCollider { get; private set; }

    public EnemyCtrl EnemyCtrl { get; private set; }

    public CloseToGroundListener CloseToGroundListener { get; private set; }

    public bool DidWallJumpEarly { get; set; }

    public bool IsRolling { get; set; }

    public Vector3 RollDirection { get; set; }
    
    /// <summary>
    /// Holds at most two entries: index 0 is the previous frame and index 1 is the current one.
    /// UpdateDirections compares the two.
    /// </summary>
    public List<Vector3> positionHistory;
    
    public List<bool> facingHistory;
    public List<Vector3> velocityHistory;
    
    public bool stunned;

    public bool trapped;

    public bool approaching;

    public Color colorDefinition;

    public bool getDamageSilently;

    public bool canPerformSpecialMoves;

    public PlayerVersion[] versions;

    public int defaultVersionIndex;

    public string[] deathSignals;

    public bool deathSendsEvent;

    public bool preventDeathSendEvent;

    public bool alwaysUnhittable;

    public GameObject rightHandThrowable;

    public GameObject leftHandThrowable;

    public string coinPickSoundFx;

    public string magazinePickupSoundFx;

    public string lifeIncreaseSoundFx;

    public Transform lifeIncreasedVisualFx;

    public float wineDrinkCooldown;

    public SkeletonGhostPreset ghostPreset;

    public Character[] UnhittableCharacterExceptions { get; set; }

    public Dictionary<string, GameObject> StateMachineGameObjectRefs { get; set; }

    public Dictionary<string, Enum> StateMachineEnumRefs { get; set; }

    public Dictionary<string, Vector3> StateMachineVector3Refs { get; set; }

    public Score score { get; private set; }

    public bool cannotBePulledInCombos;

    public bool shotgunUnlocked;

    public List<Vector3> MovingVelocityHistory { get; set; }

    public PlayerMovesBuffer MovesBuffer { get; private set; }

    public bool IsEnabled { get; private set; }

    /// <summary>
    /// The serialized starting value. Awake copies it into maxLife when maxLife is not set to a
    /// positive value.
    /// </summary>
    [SerializeField]
    private float _life = 1000f;
    public float life
    {
        get { return _life; }
        set
        {
            // Checked before anything else, so no events fire and no death can be triggered during
            // spawn invincibility.
            if (spawnInvincible) return;

            // For example, life 400 set to 250 gives a deltaLife of 150 and isGain false. Life 900
            // set to 1100 gives -200 and isGain true.
            float deltaLife = life - value;
            bool isGain = life < value;

            // An immortal character ignores the write silently: neither event fires and the stored
            // value is not touched.
            if (immortal) return;

            if (LifeChanging != null)
                LifeChanging(this, new LifeChangingEventArgs
                {
                    player = this,
                    loss = Mathf.Clamp(deltaLife, -maxLife, maxLife),
                    isGain = isGain
                });

            // Only the stored value is clamped. isGain and the event loss were computed from the
            // unclamped value, so healing at full life still counts as a gain and plays the heal
            // effects.
            _life = Mathf.Clamp(value, 0, maxLife); // Prevent to go under 0 and above maxlife

            // A gain plays the heal sound at the character's position and restarts the heal VFX.
            // Any pending hide coroutine is stopped, and the object is switched off and on again
            // so its effect replays from the start.
            if (isGain)
            {
                var lifeIncreaseSfx = _sfm.GetSound(lifeIncreaseSoundFx);

                AudioManager.Instance.Play(lifeIncreaseSfx, 1f, 0f, 0f, 1f, transform.position);

                if (_vfxStateSaver != null)
                {
                    StopCoroutine(_vfxStateSaver);
                    _vfxStateSaver = null;
                }

                if (lifeIncreasedVisualFx != null)
                {
                    if (lifeIncreasedVisualFx.gameObject.activeInHierarchy)
                        lifeIncreasedVisualFx.gameObject.SetActive(false);

                    lifeIncreasedVisualFx.gameObject.SetActive(true);

                    // Hides the effect after three seconds unless another gain restarts it first.
                    _vfxStateSaver = StartCoroutine(ResetHealVfxState());
                }
            }

            if (LifeChanged != null)
                LifeChanged(this, new LifeChangedEventArgs
                {
                    player = this,
                    loss = Mathf.Clamp(deltaLife, -maxLife, maxLife),
                    isGain = isGain
                });

            // Reaching zero sets dead only once. The dead setter itself detects the alive-to-dead
            // transition.
            if (life <= 0 && !dead)
            {
                dead = true;
            }
        }
    }

    public bool grounded { get; set; }

    public bool didJump { get; set; }

    public bool knockedOut { get; set; }

    public bool hittable { get; set; }

    public bool ducking { get; set; }

    public Laying.Side laying { get; set; }

    private bool _dead;

    /// <summary>
    /// Setting dead to true runs the death sequence only when the character was alive before.
    /// Setting it to false just clears the flag, with no event and no side effects.
    /// </summary>
    public bool dead
    {
        get { return _dead; }
        set
        {
            if (spawnInvincible) return;

            bool wasAlive = !this.dead;
            _dead = value;
            bool justDied = wasAlive && this.dead;

            // Player just died (i.e. current is dead and previous was alive)
            if (justDied)
            {
                // Fires the Death event before the score and the death visuals are handled.
                Die();

                // The killer is read from the lastOffender of the first HitCollider found under
                // this character, so at least one HitCollider child is expected. The killer's
                // score is created in its Start, so its Start must already have run.
                var hitColliders = GetComponentsInChildren<HitCollider>();
                var hitColliderWithOffender = hitColliders.First();
                var playerKiller = hitColliderWithOffender.lastOffender != null ? hitColliderWithOffender.lastOffender.GetComponent<PlayerController>() : null;
                if (playerKiller != null)
                {
                    // Killing a Rhino or a MetalRhino counts as playerKilled, and every other
                    // character counts toward sheepKilled.
                    if (this.character == Character.Rhino || this.character == Character.MetalRhino)
                    {
                        playerKiller.score.playerKilled += 1;
                    }
                    else
                    {
                        playerKiller.score.sheepKilled += 1;
                    }
                }
                
                // When death events are enabled, all attack trigger colliders are disabled so the
                // dying character can no longer hit others. A grounded death resolves now, unless
                // overridingDeathSituation is set.
                if (deathSendsEvent && !preventDeathSendEvent)
                {
                    if (grounded)
                    {
                        if (!overridingDeathSituation)
                        {
                            DisableHitBoxes();

                            if (explosionProfile != null)
                            {
                                // The explosion runs after a 0.15-second delay. Without an
                                // explosion profile, the reactions FSM becomes the current FSM and
                                // receives the DEATH event.
                                StartCoroutine(LateExplode());
                            }
                            else
                            {
                                FsmCtrl.CurrFsm = reactionsFsm;
                                reactionsFsm.SendEvent(FsmEvents.DEATH);
                            }
                        }
                    }
                    else
                    {
                        // An airborne character waits for the GroundChecker's Grounded event
                        // before resolving. This path does not check overridingDeathSituation.
                        DisableHitBoxes();
                        GroundChecker.Grounded += OnGrounded;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so it runs only once per airborne death. It then performs the same
    /// explosion or DEATH dispatch as a grounded death.
    /// </summary>
    private void OnGrounded()
    {
        GroundChecker.Grounded -= OnGrounded;
        if (explosionProfile != null)
        {
            StartCoroutine(LateExplode());
        }
        else
        {
            FsmCtrl.CurrFsm = reactionsFsm;
            reactionsFsm.SendEvent(FsmEvents.DEATH);
        }
    }

    /// <summary>
    /// Requires explosionProfile to be set. Spawns the pooled particles, plays every explosion
    /// sound, places the death indicator and returns this GameObject to the "Everything" pool.
    /// </summary>
    public void Explode()
    {
        var go = PoolManager.instantiate(explosionProfile.explosionParticlesPrefab, true, "Everything");
        go.transform.position = transform.position;

        // The AudioListener is moved to the scene root at the death spot, so it stays in the scene
        // after this object is released to the pool.
        var listener = GetComponentInChildren<AudioListener>();
        if (listener != null)
        {
            listener.transform.SetParent(null);
            listener.transform.position = transform.position;
        }
        
        // When called through the dead setter the character is already dead, so the Death event is
        // not raised a second time.
        if (!dead) Die();

        foreach (var explosionSound in explosionProfile.explosionSounds)
        {
            AudioManager.Instance.Play(explosionSound, 1f, 0f, 0f, 1f, transform.position, AudioReverbPreset.Off, ZalveLor.AudioType.SFX, false, false, false);
        }

        var deathIndicator = PoolManager.instantiate(explosionProfile.deathIndicatorPrefab, true, "Everything");
        // The indicator sits 0.6 units above the character and 0.1 units toward negative z.
        deathIndicator.transform.position = transform.position + new Vector3(0f, 0.6f, -0.1f);
        
        PoolManager.release(gameObject, "Everything");
    }

    /// <summary>
    /// The 0.15-second delay before the explosion is applied to both the grounded and the
    /// on-landing death paths.
    /// </summary>
    private IEnumerator LateExplode()
    {
        yield return new WaitForSeconds(0.15f);
        Explode();
    }

    public Vector2 targetVelocity { get; set; }

    public GrabTarget GrabTarget { get; set; }

    /// <summary>
    /// Facing is stored as the sign of localScale.x. The setter keeps the magnitude and only flips
    /// the sign; for example, x = -2 set to true becomes 2. When enableFacing is false, writes are
    /// ignored.
    /// </summary>
    public bool facingRight
    {
        get { return transform.localScale.x > 0; }
        set
        {
            if (enableFacing)
            {
                var localScale = transform.localScale;
                float x = Mathf.Abs(localScale.x);
                localScale.x = (value ? x : -x);
                transform.localScale = localScale;
            }
        }


    }

    

    public SkeletonGhost SkeletonGhost { get; private set; }

    public SkeletonAnimation SkeletonAnimation { get; private set; }

    public MoveTargetsCtrl MoveTargets { get; private set; }

    public WallCheckController WallCheck { get; private set; }

    public FsmCtrl FsmCtrl { get; private set; }

    public WeaponInventoryCtrl WeaponInventoryCtrl { get; set; }

    public AnimationController AnimationCtrl { get; private set; }

    public MoveEventArgs CurrentMove { get; set; }

    public PerformingComboEventArgs CurrentCombo { get; set; }

    [HideInInspector]
    public XMovement xMovement = XMovement.None;

    [HideInInspector]
    public YMovement yMovement = YMovement.None;

    [HideInInspector]
    public ZMovement zMovement = ZMovement.None;

    private int _bullets;

    public int Bullets
    {
        get { return _bullets; }
        set
        {
            // Assigning the same count fires nothing but still stores it.
            if (_bullets != value)
            {
                if (BulletsCountChanged != null)
                    BulletsCountChanged(this, new BulletsCountChangedEventArgs
                    {
                        newBulletCount = value,
                        oldBulletCount = _bullets
                    });
            }
            _bullets = value;
        }
    }
    /// <summary>
    /// Unlike Bullets, CoinCollected fires on every assignment, even when the value is unchanged.
    /// This includes the Coins = 0 in Awake.
    /// </summary>
    public int Coins
    {
        get { return _coins; }
        set
        {
            _coins = value;
            if (CoinCollected != null)
                CoinCollected(this, new CoinCollectedEventArgs
                {
                    currentCoins = _coins,
                });
        }
    }

    /// <summary>
    /// Only edges raise events: false to true raises BeforeHit and true to false raises AfterHit.
    /// Repeating the current value just stores it again. The trigger is passed through unchanged to
    /// the handlers.
    /// </summary>
    public void setAboutToHit(bool aboutToHit, Trigger trigger)
    {
        if (!this.aboutToHit && aboutToHit)
        {
            if (BeforeHit != null)
                BeforeHit(this, new HitEventArgs
                {
                    trigger = trigger
                });
        }
        else if (this.aboutToHit && !aboutToHit)
        {
            if (AfterHit != null)
                AfterHit(this, new HitEventArgs
                {
                    trigger = trigger
                });
        }

        this.aboutToHit = aboutToHit;
    }
    
    public bool aboutToHit;

    public bool insidePromptTrigger;

    public bool hasJustTorpedoWallSmashed;
    public bool hasJustUppercutWallSmashed;
    
    public bool overridingDeathSituation;
    public bool enteredFinalDeathState;
    
    /// <summary>
    /// Records which axes the running freeze coroutine has locked, so FreezePosition can release
    /// exactly those axes if it stops that coroutine early.
    /// </summary>
    private Coroutine _positionFreezer;
    private bool _frozenX, _frozenY, _frozenZ;
    private Coroutine _skeletonShaker;
    private Coroutine _skeletonBlinker;
    /// <summary>
    /// Upper bound for life. SetMaxLife does not clamp the current life; the next write to life
    /// clamps to the new maximum.
    /// </summary>
    public float maxLife;

    private int _coins;

    private PlayerVersion _currentPlayerVersion;

    private ComboSequenceManager _cm;
    private EntitiesManager _em;
    private SoundFXManager _sfm;
    private AudioManager _am;
    private Coroutine _coinSaver;
    private Coroutine _bulletSaver;
    private Coroutine _ghostEnabler;
    private Coroutine _vfxStateSaver;
    private static readonly int Start1 = Animator.StringToHash("Start");
    private Coroutine _skeletonAnimationTimeScaler;
    private CollectableItemsManager _collectableItemsManager;

    public static readonly float VELOCITY_CAP = 20f;
    private float _lastCoinSoundPlayedTime = 0f;
    private float _lastMagazineSoundPlayedTime = 0;

    public DeathExplosionProfile explosionProfile;
    public int groundPoundPriority = 1;
    public bool canAutoRun = true;

    /// <summary>
    /// Also used as the 0.1-second wait in SetDefaultVersionDelayed.
    /// </summary>
    private const float FACING_VELOCITY_THRESHOLD = .1f;

    /// <summary>
    /// Blocks every write to life, including healing and the refill in ResetDataOnRespawn, and
    /// therefore death through life loss. Setting dead directly still works.
    /// </summary>
    public bool immortal;

    /// <summary>
    /// The aliases at the end share Rhino's underlying value, so the Rhino comparison in the dead
    /// setter also matches every one of them.
    /// </summary>
    public enum Character
    {
        Rhino,
        MetalRhino,
        Sheep_Old,
        Wildboar_Old,
        Environment,

        Ram,
        Boar,
        SheepNew,
        FleshZombie,
        BrokenSheep,
        Brix,
        Rat,
        Slime,
        Junkie,
        BoarRotten,

        // Other names the scripts use for the hero.
        Blue = Rhino,
        Host = Rhino,
        Mike = Rhino,
        Mime = Rhino,
        Monokuma = Rhino,
        Monster = Rhino,
        Player = Rhino,
        Tonton = Rhino,
        Vikings = Rhino
    }

    public enum SkeletonFlashMaterials
    {
        All,
        First
    }

    /// <summary>
    /// Appends the current position and trims the list to the two most recent entries.
    /// </summary>
    private void UpdatePositonHistory()
    {
        positionHistory.Add(transform.position);

        if (positionHistory.Count > 2)
            positionHistory.RemoveAt(0);
    }

    /// <summary>
    /// FacingChanged needs two samples. It fires in any frame whose facing differs from the frame
    /// before, so one turn raises it once.
    /// </summary>
    private void UpdateFacingHistory()
    {
        facingHistory.Add(facingRight);

        if (facingHistory.Count > 2)
            facingHistory.RemoveAt(0);

        if (facingHistory.Count < 2)
            return;

        if (facingHistory[0] != facingHistory[1])
        {
            if (FacingChanged != null)
                FacingChanged(this, EventArgs.Empty);
        }
    }

    private void UpdateVelocityHistory()
    {
        velocityHistory.Add(rigidbody.velocity);

        if (velocityHistory.Count > 2)
            velocityHistory.RemoveAt(0);
    }

    /// <summary>
    /// Only non-zero velocities are stored, so this keeps the last two velocities at which the
    /// character was actually moving, even after it stops. The list is created in Awake.
    /// </summary>
    private void UpdateMovingVelocityHistory()
    {
        var currVelocity = rigidbody.velocity;

        if (currVelocity != Vector3.zero)
            MovingVelocityHistory.Add(rigidbody.velocity);

        if (MovingVelocityHistory.Count > 2)
            MovingVelocityHistory.RemoveAt(0);
    }

    /// <summary>
    /// Waits 0.1 seconds, then applies the "Angry" version if the save records the transformation
    /// and "Normal" otherwise. Without any versions it does nothing.
    /// </summary>
    private IEnumerator SetDefaultVersionDelayed()
    {
        yield return new WaitForSeconds(FACING_VELOCITY_THRESHOLD);

        if (versions.Length == 0) yield break;

        var verIndex = versions[defaultVersionIndex];
        bool rhinoTransformed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Rhino_Transformed, false);

        var targetVersion = rhinoTransformed ? "Angry" : "Normal";

        SetPlayerVersion(targetVersion);
    }

    /// <summary>
    /// The spawn and despawn handlers both reset the character, so a pooled instance comes back
    /// with full life and not dead.
    /// </summary>
    private void OnSpawned()
    {
        ResetDataOnRespawn();
    }

    private void OnDespawned()
    {
        ResetDataOnRespawn();
    }

    /// <summary>
    /// Clears _vfxStateSaver when it finishes, so the life setter knows no hide coroutine is
    /// pending.
    /// </summary>
    private IEnumerator ResetHealVfxState()
    {
        yield return new WaitForSeconds(3);

        lifeIncreasedVisualFx.gameObject.SetActive(false);

        _vfxStateSaver = null;
    }

    /// <summary>
    /// Refilling life goes through the life setter, so it raises the life events and plays heal
    /// effects if life was below the maximum. It is skipped entirely while spawnInvincible or
    /// immortal.
    /// </summary>
    private void ResetDataOnRespawn()
    {
        life = maxLife;
        // Clearing dead does not raise any event. The layer is then returned to "Characters" and
        // any child EnemyCtrl refreshes its version.
        dead = false;
        knockedOut = false;
        gameObject.layer = LayerMask.NameToLayer("Characters");

        var ecc = GetComponentInChildren<EnemyCtrl>();

        if (ecc != null) ecc.RefreshCurrentVersion();
    }

    /// <summary>
    /// All component lookups happen here, so other scripts should not use these properties before
    /// Awake has run. Scene managers are found with FindObjectOfType and may be null if they are
    /// absent from the scene.
    /// </summary>
    void Awake()
    {
        // With maxLife not set, the serialized _life (1000 by default) becomes the maximum.
        if (maxLife <= 0) maxLife = this.life;

        this.enableFacing = true;

        var playmakerFsms = GetComponents<PlayMakerFSM>();
        this.rigidbody = GetComponent<Rigidbody>();
        this.inputCtrl = GetComponent<BaseInputController>();
        this.SpecificInputCtrl = GetComponent<InputController>();
        this.StancesCtrl = GetComponentInChildren<StancesCtrl>();
        this.navMeshAgent = GetComponentInChildren<NavMeshAgent>();
        this.SkeletonGhost = GetComponentInChildren<SkeletonGhost>();
        this.SkeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        this.MoveTargets = GetComponentInChildren<MoveTargetsCtrl>();
        this.WallCheck = GetComponentInChildren<WallCheckController>();
        this.FsmCtrl = GetComponentInChildren<FsmCtrl>();
        this.WeaponInventoryCtrl = GetComponentInChildren<WeaponInventoryCtrl>();
        this.AnimationCtrl = GetComponentInChildren<AnimationController>();
        this.MainCollider = GetComponent<Collider>();
        this.DashCtrl = GetComponentInChildren<DashCtrl>();
        this.JumpCtrl = GetComponentInChildren<JumpCtrl>();
        this.TechCtrl = GetComponentInChildren<TechCtrl>();
        this.GrabCtrl = GetComponentInChildren<GrabCtrl>();
        this.ParryCtrl = GetComponentInChildren<ParryCtrl>();
        this.RollCtrl = GetComponentInChildren<RollCtrl>();
        this.ItemSlot = GetComponentInChildren<ZalveLor.Player.ItemSlot>();
        this.EdgeDetectionCtrl = GetComponentInChildren<EdgeDetectionCtrl>();
        this.FatalityWeaponSlot = GetComponentInChildren<FatalityWeaponSlotCtrl>();
        this.SpecialMovesCtrl = GetComponentInChildren<SpecialMovesFsmCtrl>();
        this.HealCtrl = GetComponentInChildren<HealCtrl>();
        this.EnemyCtrl = GetComponentInChildren<EnemyCtrl>();
        this.ComboCtrl = GetComponentInChildren<ComboController>();
        this.AdrenalineCtrl = GetComponentInChildren<AdrenalineCtrl>();
        this.GroundChecker = GetComponentInChildren<GroundChecker>();
        this.AICtrl = GetComponentInChildren<AITargetCtrl>();
        this.CloseToGroundListener = GetComponentInChildren<CloseToGroundListener>();
        this.MovesBuffer = GetComponentInChildren<PlayerMovesBuffer>();
        _cm = FindObjectOfType<ComboSequenceManager>();
        _em = FindObjectOfType<EntitiesManager>();
        _am = FindObjectOfType<AudioManager>();
        _sfm = FindObjectOfType<SoundFXManager>();
        _collectableItemsManager = FindObjectOfType<CollectableItemsManager>();
        this.HitCtrl = GetComponentInChildren<HitController>();

        // FSMs are matched by name. SingleOrDefault gives null when none matches and throws if two
        // share the name.
        actionsFsm = playmakerFsms.SingleOrDefault(fsm => fsm.FsmName == "ActionTree");
        reactionsFsm = playmakerFsms.SingleOrDefault(fsm => fsm.FsmName == "Reactions");

        // The three reference dictionaries are created here, so the AddStateMachine and
        // GetStateMachine methods need Awake to have run.
        this.StateMachineGameObjectRefs = new Dictionary<string, GameObject>();
        this.StateMachineEnumRefs = new Dictionary<string, Enum>();
        this.StateMachineVector3Refs = new Dictionary<string, Vector3>();
        this.MovingVelocityHistory = new List<Vector3>();
        canPerformSpecialMoves = true;

        // Raises CoinCollected with zero coins.
        this.Coins = 0;

        // The version is chosen from the save flag: "Angry" when the transformation is recorded,
        // "Normal" otherwise. SetPlayerVersion(string) ignores a name no version has.
        bool rhinoTransformed = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Rhino_Transformed, false);

        var targetVersion = rhinoTransformed ? "Angry" : "Normal";

        this.SetPlayerVersion(targetVersion);
    }

    void OnEnable()
    {
    }

    void Start()
    {
        // Each character gets a fresh Score here, which the dead setter of the characters it kills
        // then increments.
        this.score = new Score();

        this.hittable = true;

        this.laying = Laying.Side.None;

        // The agent still computes paths, but with these flags off it no longer moves or rotates
        // the transform itself.
        if (navMeshAgent != null)
        {
            navMeshAgent.updatePosition = false;
            navMeshAgent.updateRotation = false;
        }

        
    }

    /// <summary>
    /// Histories are updated before UpdateDirections, which reads the position pair recorded in
    /// this same frame.
    /// </summary>
    void Update()
    {
        isFacingRight = facingRight;
        UpdatePositonHistory();
        UpdateFacingHistory();
        UpdateDirections();
        UpdateVelocityHistory();
        UpdateMovingVelocityHistory();
    }

    public void Die()
    {
        if (Death != null)
            Death(this);
    }

    public void Respawn()
    {
        if (Respawned != null)
            Respawned(this, EventArgs.Empty);
    }

    /// <summary>
    /// Stops any running ghost coroutine first, so a new call restarts the duration from zero. With
    /// endless set, ghosting stays on until HideSkeletonGhost is called.
    /// </summary>
    public void ShowSkeletonGhost(float duration = 0.2f, Color? colorOverride = null, bool endless = false)
    {
        if (_ghostEnabler != null)
        {
            StopCoroutine(_ghostEnabler);
            _ghostEnabler = null;
        }

        _ghostEnabler = StartCoroutine(DoShowSkeletonGhost(duration, colorOverride, endless));
    }

    public void HideSkeletonGhost()
    {
        SkeletonGhost.ghostingEnabled = false;
        _ghostEnabler = null;
    }

    private IEnumerator DoShowSkeletonGhost(float duration, Color? colorOverride = null, bool endless = false)
    {
        SkeletonGhost.ghostingEnabled = true;

        // The color falls back to colorDefinition when no override is given. All other settings
        // come from ghostPreset, which must be assigned.
        SkeletonGhost.color = colorOverride ?? colorDefinition;
        SkeletonGhost.additive = ghostPreset.additive;
        SkeletonGhost.maximumGhosts = ghostPreset.maximumGhosts;
        SkeletonGhost.fadeSpeed = ghostPreset.fadeSpeed;
        SkeletonGhost.ghostShader = ghostPreset.ghostShader;
        SkeletonGhost.textureFade = ghostPreset.textureFade;
        SkeletonGhost.sortWithDistanceOnly = ghostPreset.sortWithDistanceOnly;
        SkeletonGhost.zOffset = ghostPreset.zOffset;

        if (endless) yield break;

        yield return new WaitForSeconds(duration);

        HideSkeletonGhost();
    }

    /// <summary>
    /// Only restarts the "Start" trigger on the Animator attached to the skeleton object. The
    /// trigger is reset before it is set so it fires anew even if it was already pending.
    /// </summary>
    public void ShakeSkeleton(float duration, float intensity, bool unscaledTime, float delay)
    {
        if (SkeletonAnimation != null)
        {
            var anim = SkeletonAnimation.GetComponent<Animator>();

            if (anim != null)
            {
                anim.ResetTrigger("Start");
                anim.SetTrigger("Start");
            }
        }
    }

    /// <summary>
    /// Restores the skeleton's previous timeScale after the given time and clears the handle.
    /// </summary>
    private IEnumerator ResetAnimationTimeScale(float duration, float oldTimeScale)
    {
        yield return new WaitForSeconds(duration);

        if (SkeletonAnimation != null)
            SkeletonAnimation.timeScale = oldTimeScale;

        _skeletonAnimationTimeScaler = null;
    }

    /// <summary>
    /// Waits the delay in real time, then moves the skeleton to a random local offset inside a
    /// sphere of radius intensity every frame until duration has elapsed. The elapsed time counts
    /// scaled or unscaled time as chosen.
    /// </summary>
    private IEnumerator DoShakeSkeleton(float duration, float intensity, bool unscaledTime, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        Vector3 oldPos = Vector3.zero;

        float elapsed = 0;

        while (elapsed < duration)
        {
            elapsed += (unscaledTime) ? Time.unscaledDeltaTime : Time.deltaTime;

            Vector3 randomPos = Random.insideUnitSphere * intensity;

            SkeletonAnimation.transform.localPosition = randomPos;

            yield return null;
        }

        // Returns the skeleton to local origin, not to the offset it had before shaking.
        SkeletonAnimation.transform.localPosition = oldPos;
        _skeletonShaker = null;
    }

    /// <summary>
    /// Makes the body kinematic and disables the main collider for two frames, then restores both.
    /// This lets overlapping triggers see the collider leave and enter again.
    /// </summary>
    IEnumerator DelayRefreshDetectability()
    {
        rigidbody.isKinematic = true;
        MainCollider.enabled = false;

        yield return null;
        yield return null;

        MainCollider.enabled = true;
        rigidbody.isKinematic = false;
    }

    public void RefreshDetectability()
    {
        StartCoroutine(DelayRefreshDetectability());
    }

    /// <summary>
    /// Switches every active HitCollider's collider on or off and keeps hittable in step. It
    /// affects the hurt colliders, not the attack Triggers handled by DisableHitBoxes.
    /// </summary>
    public void EnableHitColliders(bool enable)
    {
        var colliders = this.GetComponentsInChildren<HitCollider>();

        foreach (var c in colliders)
        {
            var collider = c.GetComponent<Collider>();
            collider.enabled = enable;
        }

        this.hittable = enable;
    }

    public void FreezePosition(bool x, bool y, bool z, float delay, float duration, bool rememberVelocity)
    {
        // A new freeze replaces the running one. Constraints set by the stopped coroutine are
        // cleared here.
        if (_positionFreezer != null)
        {
            StopCoroutine(_positionFreezer);
            DisableRbConstraints(_frozenX, _frozenY, _frozenZ);
            _frozenX = _frozenY = _frozenZ = false;
        }

        _positionFreezer = StartCoroutine(DoFreezePosition(x, y, z, delay, duration, rememberVelocity));
    }

    /// <summary>
    /// The velocity snapshot is taken after the delay, at the moment the freeze starts. When
    /// rememberVelocity is set, that velocity is restored once the constraints are released.
    /// </summary>
    private IEnumerator DoFreezePosition(bool x, bool y, bool z, float delay, float duration,
        bool rememberVelocity)
    {
        yield return new WaitForSeconds(delay);

        var oldVelocity = rigidbody.velocity;
        var oldAngularVelocity = rigidbody.angularVelocity;

        EnableRbConstraints(x, y, z);
        _frozenX = x;
        _frozenY = y;
        _frozenZ = z;

        yield return new WaitForSeconds(duration);

        // Clears only the position bits for the axes it froze; rotation constraints and other axes
        // are left as they are.
        DisableRbConstraints(x, y, z);
        _frozenX = _frozenY = _frozenZ = false;

        if (rememberVelocity)
        {
            rigidbody.velocity = oldVelocity;
            rigidbody.angularVelocity = oldAngularVelocity;
        }

        _positionFreezer = null;
    }

    public void SetMaxLife(int max)
    {
        this.maxLife = max;
    }

    public void InvokePerformingMove(MoveEventArgs e)
    {
        if (PerformingSpecialMove != null)
        {
            PerformingSpecialMove(this, e);
        }
    }

    /// <summary>
    /// The event fires before CurrentMove is updated, so handlers still see the previous move in
    /// CurrentMove.
    /// </summary>
    public void SetPerformingMove(MoveEventArgs e)
    {
        InvokePerformingMove(e);

        CurrentMove = e;
    }

    public void SetPerformingCombo(PerformingComboEventArgs e)
    {
        CurrentCombo = e;
    }

    /// <summary>
    /// Two coins are always added to the requested amount. For example, amount 3 spawns 5 coins,
    /// spaced 72 degrees apart on a horizontal circle around the character's position plus
    /// spawnOffset.
    /// </summary>
    public void DropCoins(GameObject coinPrefab, int amount, Vector3 spawnOffset, float coinsSpawnCircleRadius, float spawnMinForce, float spawnMaxForce)
    {
        amount += 2;

        for (int i = 0; i < amount; i++)
        {
            // The coin is created without a parent. Its rotation is then reset to identity so the
            // relative force below acts along world axes.
            GameObject coin = Instantiate(coinPrefab, null, true);

            coin.transform.position = GetCoinSpawnPosition(amount, i, transform.position + spawnOffset, coinsSpawnCircleRadius);
            coin.transform.rotation = Quaternion.identity;

            var coinCtrl = coin.GetComponent<CoinCtrl>();
            coinCtrl.SpawnedByEnemy = true;
            coinCtrl.Spawn();

            // Each coin is pushed outward from the character's own position, not from the circle
            // centre, with a random speed between the minimum and maximum.
            AddRelativeForce(coin, spawnMinForce, spawnMaxForce);
        }
    }

    /// <summary>
    /// Places coin number current at current/count of a full turn on the XZ circle. For example,
    /// count 4 and current 1 gives 90 degrees, which is (r, 0, 0) from the centre; current 0 sits
    /// at (0, 0, r).
    /// </summary>
    private Vector3 GetCoinSpawnPosition(int count, int current, Vector3 center, float coinsSpawnCircleRadius)
    {
        double partialRadious = (current * 1d / count);
        double angleRadious = partialRadious * Mathf.PI * 2;

        float x = Mathf.Sin((float)angleRadious) * coinsSpawnCircleRadius;
        float y = Mathf.Cos((float)angleRadious) * coinsSpawnCircleRadius;

        return new Vector3(x, 0, y) + center;
    }

    /// <summary>
    /// Logs a warning and skips a piece without a Rigidbody. VelocityChange sets the push as a
    /// direct speed change, independent of the coin's mass.
    /// </summary>
    private void AddRelativeForce(GameObject piece, float minForce, float maxForce)
    {
        Rigidbody pieceRb = piece.GetComponent<Rigidbody>();

        if (pieceRb == null)
        {
            Debug.LogWarning(LogTag + " Coin prefab does not have a rigidbody attached");
            return;
        }

        Vector3 appliedForce = (piece.transform.position - transform.position).normalized * UnityEngine.Random.Range(minForce, maxForce);

        pieceRb.AddRelativeForce(appliedForce, ForceMode.VelocityChange);
    }

    public void SetPosition(Transform target)
    {
        transform.position = target.transform.position;
    }

    public void SetPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    public void TriggerReaction(ReactionData data, GameObject offender)
    {
        HitCtrl.triggerReaction(data, offender);
    }

    /// <summary>
    /// The string overloads build a reaction with no damage or knockback, blockBreak set and the
    /// BackLower collider. The overloads without an offender pass this character as the offender.
    /// </summary>
    public void TriggerReaction(string reactionName, GameObject offender)
    {
        ReactionData data = new ReactionData
        {
            blockBreak = true,
            damage = 0,
            hitCollider = HitCollider.Position.BackLower,
            knockback = Vector3.zero,
            reactionName = reactionName,
            silent = false
        };

        HitCtrl.triggerReaction(data, offender);
    }

    public void TriggerReaction(ReactionData data)
    {
        HitCtrl.triggerReaction(data, this.gameObject);
    }

    public void TriggerReaction(string reactionName)
    {
        ReactionData data = new ReactionData
        {
             blockBreak = true,
             damage = 0,
             hitCollider = HitCollider.Position.BackLower,
             knockback = Vector3.zero,
             reactionName = reactionName,
             silent = false
        };

        HitCtrl.triggerReaction(data, this.gameObject);
    }

    /// <summary>
    /// Stores the value whether or not the key exists. The result is true when a new key was added
    /// and false when an existing value was overwritten. The other Add methods follow the same
    /// rule.
    /// </summary>
    public bool AddStateMachineEnumReference(string key, Enum value)
    {
        bool exists = StateMachineEnumRefs.ContainsKey(key);
        Debug.Log("Add value: " + value);
        
        if (!exists)
        {
            StateMachineEnumRefs.Add(key, value);
        }
        else
        {
            StateMachineEnumRefs[key] = value;
        }

        return !exists;
    }

    public bool AddStateMachineReference(string key, GameObject value)
    {
        bool exists = StateMachineGameObjectRefs.ContainsKey(key);

        if (!exists)
        {
            StateMachineGameObjectRefs.Add(key, value);
        }
        else
        {
            StateMachineGameObjectRefs[key] = value;
        }

        return !exists;
    }

    /// <summary>
    /// A missing key gives null. The GameObject getter below does the same.
    /// </summary>
    public Enum GetStateMachineEnumReference(string key)
    {
        return StateMachineEnumRefs.ContainsKey(key) ? StateMachineEnumRefs[key] : null;
    }

    public bool AddStateMachineVector3Reference(string key, Vector3 value)
    {
        bool exists = StateMachineVector3Refs.ContainsKey(key);

        if (!exists)
        {
            StateMachineVector3Refs.Add(key, value);
        }
        else
        {
            StateMachineVector3Refs[key] = value;
        }

        return !exists;
    }

    /// <summary>
    /// Vector3 cannot be null, so a missing key throws MissingReferenceException. Callers that are
    /// unsure of the key should check before calling.
    /// </summary>
    public Vector3 GetStateMachineVector3Reference(string key)
    {
        if (StateMachineVector3Refs.ContainsKey(key))
        {
            return StateMachineVector3Refs[key];
        }

        throw new MissingReferenceException("No value found in dictionary");
    }

    /// <summary>
    /// The three Remove methods return true only when the key was present and removed.
    /// </summary>
    public bool RemoveStateMachineVector3Reference(string key)
    {
        bool exists = StateMachineVector3Refs.ContainsKey(key);

        if (exists)
        {
            StateMachineVector3Refs.Remove(key);
        }

        return exists;
    }

    public GameObject GetStateMachineReference(string key)
    {
        return StateMachineGameObjectRefs.ContainsKey(key) ? StateMachineGameObjectRefs[key] : null;
    }

    public bool RemoveStateMachineEnumReference(string key)
    {
        bool exists = StateMachineEnumRefs.ContainsKey(key);

        if (exists)
        {
            StateMachineEnumRefs.Remove(key);
        }

        return exists;
    }

    public bool RemoveStateMachineReference(string key)
    {
        bool exists = StateMachineGameObjectRefs.ContainsKey(key);

        if (exists)
        {
            StateMachineGameObjectRefs.Remove(key);
        }

        return exists;
    }

    private void EnableRbConstraints(bool x, bool y, bool z)
    {
        if (x)
            rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;

        if (y)
            rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

        if (z)
            rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
    }

    private void DisableRbConstraints(bool x, bool y, bool z)
    {
        if (x)
            rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;

        if (y)
            rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;

        if (z)
            rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
    }

    /// <summary>
    /// Turns the whole input component on or off; IsInputEnabled reports that same enabled flag.
    /// </summary>
    public void EnableInput(bool enable)
    {
        inputCtrl.enabled = enable;
    }

    public bool IsInputEnabled()
    {
        return inputCtrl.enabled;
    }

    public void EnableAI(bool enable)
    {
        // The search includes inactive children, so it can reactivate an AI object that was
        // switched off.
        var aiCtrl = GetComponentInChildren<AIDecisionCtrl>(true);

        if (aiCtrl != null)
        {
            aiCtrl.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Enabling refreshes every IRefreshable child, activates the character, deactivates its
    /// particle system objects and removes any FixedJoint attaching it to something. IsEnabled
    /// mirrors the last request.
    /// </summary>
    public void Enable(bool enable)
    {
        if (enable)
        {
            var refreshables = this.GetComponentsInChildren<IRefreshable>();
            foreach (var r in refreshables)
                r.Refresh();

            gameObject.SetActive(true);

            var particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in particleSystems)
            {
                ps.gameObject.SetActive(false);
            }

            var fixedJoint = GetComponent<FixedJoint>();

            if (fixedJoint != null)
            {
                Destroy(fixedJoint);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        this.IsEnabled = enable;
    }

    /// <summary>
    /// Disables the collider of every active Trigger under the character, which stops it from
    /// dealing hits. It does not change hittable.
    /// </summary>
    public void DisableHitBoxes()
    {
        var triggers = GetComponentsInChildren<Trigger>();

        foreach (var t in triggers)
        {
            var col = t.GetComponent<Collider>();
            col.enabled = false;
        }
    }

    /// <summary>
    /// Finds the sensor by GameObject name among all children, including inactive ones. Returns
    /// null and logs an error when no sensor matches; otherwise returns the detected players except
    /// this one.
    /// </summary>
    public PlayerController[] GetDetectedPlayers(string sensorName)
    {
        var sensors = GetComponentsInChildren<PlayerSensor>(true);

        PlayerSensor sensor = sensors.FirstOrDefault(s => s.name == sensorName);

        if (sensor == null)
        {
            Debug.LogError(LogTag + "Sensor with name " + sensorName + " does not exist.");
            return null;
        }

        return sensor.detectedPlayers.Where(p => p != this).ToArray();
    }

    /// <summary>
    /// Replaces the action FSM with a new one built from the template. The 0.05-second wait lets
    /// the destroyed component go away first. During that gap actionsFsm refers to the destroyed
    /// component, so speedMultiplier must not be read until FsmCtrl has been refreshed.
    /// </summary>
    private IEnumerator ChangeFsmDelayed(FsmTemplate t)
    {
        Destroy(actionsFsm);

        yield return new WaitForSeconds(0.05f);

        actionsFsm = gameObject.AddComponent<PlayMakerFSM>();
        actionsFsm.FsmName = "ActionTree";
        actionsFsm.SetFsmTemplate(t);

        FsmCtrl.RefreshFsms();
    }

    /// <summary>
    /// A null version is ignored, with a log only in debug mode. Without a SkeletonAnimation a
    /// critical log is written and nothing changes.
    /// </summary>
    public void SetPlayerVersion(PlayerVersion ver)
    {
        if (ver == null)
        {
            if (debug)
                Debug.Log(LogTag + "Given version is null");

            return;
        }

        if (SkeletonAnimation == null)
        {
            Logger.Log(Channel.Player, Priority.Critical, LogTag + "This player has no SkeletonAnimation");
            return;
        }

        if (ver.spineSkinName.IsValid())
        {
            SkeletonAnimation.Skeleton.SetSkin(ver.spineSkinName);
            // After the skin changes, slots are reset to the setup pose so the new skin's
            // attachments appear right away.
            SkeletonAnimation.Skeleton.SetSlotsToSetupPose();
        }

        var oldVersion = _currentPlayerVersion;
        _currentPlayerVersion = ver;

        // The stored version and the event are updated even when the skin name fails IsValid and
        // the skin itself is left as it was.
        if (PlayerVersionChanged != null)
            PlayerVersionChanged(this, new PlayerVersionChangedEventArgs
            {
                oldVersion = oldVersion,
                newVersion = _currentPlayerVersion
            });
    }

    public PlayerVersion GetCurrentPlayerVersion()
    {
        return this._currentPlayerVersion;
    }

    /// <summary>
    /// Versions are matched by versionName. No match gives null, which the other overload ignores;
    /// duplicate names make SingleOrDefault throw.
    /// </summary>
    public void SetPlayerVersion(string versionName)
    {
        var ver = versions.SingleOrDefault(v => v.versionName == versionName);
        SetPlayerVersion(ver);
    }

    /// <summary>
    /// Returns the facing after the flip. With enableFacing off nothing changes and the current
    /// facing is returned.
    /// </summary>
    public bool FlipFacing()
    {
        facingRight = !facingRight;

        return facingRight;
    }

    public void AddShotgunBullets(int amt, bool saveImmediately = false)
    {
        Bullets += amt;
        var magazinePickupSfx = _sfm.GetSound(magazinePickupSoundFx);
        // Sound is throttled: it plays only when more than 60% of the clip's length has passed
        // since the last play. For example, a 0.5-second clip plays at most once every 0.3
        // seconds.
        if (Utilities.GetElapsedTimeSince(_lastMagazineSoundPlayedTime) >
            magazinePickupSfx.length * 0.6f)
        {
            _am.Play(magazinePickupSfx, 0.5f);
            _lastMagazineSoundPlayedTime = Time.time;
        }

        // With saveImmediately, the new total is persisted at once through the collectable items
        // manager.
        if (saveImmediately)
        {
            _collectableItemsManager.SaveBullets(Bullets);
        }
    }

    public void UnlockShotgun(bool silent = false)
    {
        shotgunUnlocked = true;
        WeaponInventoryCtrl.UnlockShotgun(silent);
    }

    /// <summary>
    /// Writes the bullet total to the save game after 0.2 seconds.
    /// </summary>
    private IEnumerator SaveBullets()
    {
        yield return new WaitForSeconds(0.20f);

        SaveGameManager.SaveIdentifier<int>(SaveGameIdentifier.G_Rhino_ShotgunShells, Bullets);
    }

    /// <summary>
    /// Same throttling as bullets, but a missing coin sound is skipped instead of being played.
    /// </summary>
    public void AddCoins(int amt, bool saveImmediately = false)
    {
        Coins += amt;
        var coinPickSfx = _sfm.GetSound(coinPickSoundFx);
        if (coinPickSfx != null &&
            Utilities.GetElapsedTimeSince(_lastCoinSoundPlayedTime) > coinPickSfx.length * 0.6f)
        {
            _am.Play(coinPickSfx, 0.5f);
            _lastCoinSoundPlayedTime = Time.time;
        }

        if (saveImmediately)
        {
            _collectableItemsManager.SaveCoins(Coins);
        }
    }

    /// <summary>
    /// Writes the coin total to the save game after two seconds, then clears _coinSaver.
    /// </summary>
    private IEnumerator SaveCoins()
    {
        yield return new WaitForSeconds(2);

        SaveGameManager.SaveIdentifier<int>(SaveGameIdentifier.G_Rhino_Coins, Coins);

        _coinSaver = null;
    }
    
    /// <summary>
    /// Holds spawnInvincible for five end-of-frame waits, during which the life and dead setters
    /// ignore all writes.
    /// </summary>
    private IEnumerator SetSpawnInvincibility()
    {
        spawnInvincible = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        spawnInvincible = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "icon_player.tiff");
    }

    /// <summary>
    /// Each axis compares the previous and current positions exactly. For example, (1, 0, 0) then
    /// (1.5, 0, 0) gives East, with y None and z None; any change at all, however small, counts as
    /// movement.
    /// </summary>
    private void UpdateDirections()
    {
        if (positionHistory.Count < 2) return;

        if (positionHistory[1].x > positionHistory[0].x)
        {
            xMovement = XMovement.East;
        }
        else if (positionHistory[1].x < positionHistory[0].x)
        {
            xMovement = XMovement.West;
        }
        else
        {
            xMovement = XMovement.None;
        }

        if (positionHistory[1].y > positionHistory[0].y)
        {
            yMovement = YMovement.Up;
        }
        else if (positionHistory[1].y < positionHistory[0].y)
        {
            yMovement = YMovement.Down;
        }
        else
        {
            yMovement = YMovement.None;
        }

        if (positionHistory[1].z > positionHistory[0].z)
        {
            zMovement = ZMovement.North;
        }
        else if (positionHistory[1].z < positionHistory[0].z)
        {
            zMovement = ZMovement.South;
        }
        else
        {
            zMovement = ZMovement.None;
        }
    }

    /// <summary>
    /// A plain field copy of facingRight, refreshed at the start of every Update.
    /// </summary>
    public bool isFacingRight = true;
}
