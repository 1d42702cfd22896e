/*
 * Runs one level's story flow: it listens to player sensors, checkpoints, boss deaths and boss hit
 * colliders, and answers them by starting cutscene coroutines, showing hints, raising pickup
 * events or respawning players. Each cutscene coroutine follows the same order: turn off enemy AI,
 * player input and hit controllers; fade to colour; swap to the cutscene camera; play a
 * PlayableDirector for its duration; then fade back and turn everything on again. Boolean flags
 * record which cutscenes have started or finished, and onPlayerDeath reads them to set
 * DeathSituation, which decides where players respawn when everyone is down. The second player
 * joins and leaves through SpawnSecondPlayer, which keeps the "game_players" PlayerPrefs value and
 * _playersInGame in step with metalRhino's active state.
 */
using System;
using Action = System.Action;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using ZalveLor.Gate;
using ZalveLor.Player;
using ZalveLor.Sensors;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using Spine.Unity;

public class StoryManager : BaseBehaviour {
	
	/// <summary>
	/// Set only on the first Awake of this component, guarded by _awoken, so other classes can
	/// reach the manager without a reference.
	/// </summary>
	public static StoryManager Instance { get; private set; }

	[Header("Checkpoints")]
	public CheckpointCtrl[] checkpoints;

	// Public variables
	public PlayerController rhino = null;
	public PlayerController metalRhino = null;

    /// <summary>
    /// When true, Awake replaces rhino and metalRhino with the characters Utilities returns for
    /// indices 1 and 2, and throws if fewer than two playable characters exist in the scene.
    /// </summary>
    public bool autoDetectPlayers;

	/// <summary>
	/// Start forces this to true in two-player mode; when true, Start disables input and camera
	/// following, and onSceneLoaded runs intro to move the players in.
	/// </summary>
	public bool doIntro = true;
	/// <summary>
	/// Seconds intro waits, with input off, before the players start running.
	/// </summary>
	public float introDelay = 1.5f;
	/// <summary>
	/// Seconds during which intro rewrites each player's velocity to introVelocity.
	/// </summary>
	public float introTime = 1.5f;

	/// <summary>
	/// Each pickup event is raised at most once, guarded by the matching private flag below and set
	/// in pickupCard.
	/// </summary>
	public event Action FirstCardPickedUp;
	public event Action BombPickedUp;
	public event Action LastCardPickedUp;
	public event Action TutorialCardPickedUp;
	/// <summary>
	/// Raised once, the first time Rhino enters levelAreaSensor, and carries levelAudioClip as the
	/// new clip.
	/// </summary>
	public event Action<PlayerEnteredAreaEventArgs> PlayerEnteredLevelArea;
	/// <summary>
	/// Set by onPlayerDeath only when no active player has life left; StartRespawnPlayersCoroutine
	/// reads it to choose boss spawn points or to leave to the menu.
	/// </summary>
	public DeathSituation DeathSituation { get; private set; }

	/// <summary>
	/// Both events carry a cutscene name string ("LevelStart", "Boar", "BoarDeath", "Ram",
	/// "RamDeath", "FleshZombie") and bracket the matching coroutine.
	/// </summary>
	public event EventHandler<CutsceneEventArgs> CutsceneStarted;
	public event EventHandler<CutsceneEventArgs> CutsceneEnded;

	private bool _card1PickedUp = false;
	private bool _finalCardPickedUp = false;
	private bool _bombPickedUp = false;
	private bool _tutorialCardPickedUp = false;

	/// <summary>
	/// Its SkeletonRenderer gets its skeleton data and skin swapped by the boss hit handlers so the
	/// death cutscene shows the character that landed the final hit.
	/// </summary>
	public GameObject rhinoCutscene;

	public Vector3 introVelocity;

	public PlayerSensor endSensor;

	// Cutscenes

	public PlayerSensor levelStartCutsceneSensor;

	public PlayerSensor bombCutsceneSensor;

	public PlayerSensor leftGateSensor;

	public PlayerSensor ramCutsceneSensor;

	// Sensor that checks for player falling down, when hit player is killed
	public PlayerSensor fallDeathSensor;

	// Sensor that checks if player is near hint of wall jump
	public PlayerSensor hintWallJumpSensor;
	// Sensor that checks if player is inside wall hint, deactivates hint text if found
	public PlayerSensor hintWallJumpTextSensor;

	// Sensor for checking if a player is inside level area
	public PlayerSensor levelAreaSensor;

	// Wall jump text object
	public GameObject hintWallJumpText;

	// Hint for walljump
	public MessageBoxCtrl hintWallJumpMessage;

	// Hint for parry of bullets 
	public MessageBoxCtrl hintParryMessage;

	public MessageBoxCtrl hintBarrelRun;

	public Animator bombGateAnimator;

	public GameObject streetsEnemyGroup;

	public GameObject bombEnemyGroup;

	public GameObject ramEnemyGroup;

	public GameObject fleshZombieEnemyGroup;

	public GameObject bombCutsceneCamera;

	public GameObject boarDeathCutsceneCamera;

	public GameObject ramCutsceneCamera;

	public GameObject ramDeathCutsceneCamera;

	public GameObject fleshZombieCutsceneCamera;

	public GameObject boarDeathSheepGroup;

	public GameObject ramSheepGroup;

	public GameObject boarCutsceneInstance;

	public GameObject rhinoCutsceneInstance;

	public GameObject bombCutsceneInstance;

	public GameObject ramCutsceneInstance;

	public PlayerController boarPlayerInstance;

	public PlayerController fleshZombieCutsceneInstance;

	public PlayerController ramPlayerInstance;

	public AccessCard bombInstance;

	public AccessCard finalAccessCard;

	public AccessCard tutorialAccessCard;

	public Transform itemsParent;

	public PlayableDirector levelStartCutsceneDirector;

	public PlayableDirector bombCutsceneDirector;

	public PlayableDirector ramCutsceneDirector;

	public PlayableDirector fleshzombieCutsceneDirector;

	public PlayableDirector boarDeathCutsceneDirector;

	public PlayableDirector ramDeathCutsceneDirector;

	public PlayableDirector boarTutorialCutsceneDirector;

	public GameObject boarTutorialCutsceneCamera;

	/// <summary>
	/// Seconds into the boar tutorial timeline at which PlayBoarCutscene pauses it and waits for
	/// duck input.
	/// </summary>
	public float boarTutorialStopTimeStamp;

	/// <summary>
	/// Seconds, in real time, after the tutorial timeline starts before the duck prompt animation
	/// plays.
	/// </summary>
	public float boarPromptSpawnTimeStamp;

	public Animator endLevelAnimator;

	/// <summary>
	/// Base duration for outro: the winner is pushed for outroTime * 0.25 seconds and the end image
	/// is held for outroTime * 1.8 seconds.
	/// </summary>
	public float outroTime;

	public Vector3 outroVelocity;

	public GameObject playerOneUI;

	public GameObject playerTwoUI;

	public MenuManager pauseMenuManager;

	public Image endLevelImage;

	public Sprite goodEndSprite;

	public Sprite badEndSprite;

	// Spawn
	public Transform rhinoTutorialSpawn;

	public Transform metalRhinoTutorialSpawn;

	public Transform rhinoLevelSpawn;

	public Transform metalRhinoLevelSpawn;

	// Bomb cutscene spawn points
	public Transform rhinoBoarCutsceneSpawn;

	public Transform metalRhinoBoarCutsceneSpawn;

	public Transform rhinoBoarDeathCutsceneSpawn;

	public Transform metalRhinoBoarDeathCutsceneSpawn;

	public Transform bombBoarDeathCutsceneSpawn;

	public Transform rhinoRamCutsceneSpawn;

	public Transform metalRhinoRamCutsceneSpawn;

	public Transform rhinoRamDebugCutsceneSpawn;

	public Transform metalRhinoRamDebugCutsceneSpawn;

	public Transform boarSpawnFight;

	public Transform boarSpawnCry;

	public Transform ramSpawnFight;

	public Transform ramSpawnDead;

	public Transform rhinoSpawnFleshZombie;

	public Transform metalRhinoSpawnFleshZombie;

	public Transform finalCardSpawn;

	public AudioSource mainAudioBackground;

	public AudioSource boarAudioBackground;

	public AudioSource boarDeathAudioBackground;

	public AudioSource ramAudioBackground;

	public AudioSource ramDeathAudioBackground;

	public GameObject boarLifeBar;

	public GameObject ramLifeBar;

	public int respawnsBeforeBoarTip;

	public int respanwsBeforeRamTip;

	public SkeletonDataAsset rhinoSkeletonData;

	/// <summary>
	/// Skin name passed to Skeleton.SetSkin when the Rhino character lands the killing hit.
	/// </summary>
	public string rhinoSkinName;

	public SkeletonDataAsset metalRhinoSkeletonData;

	public string metalRhinoSkinName;

	public Camera boarCutsceneCamera;

	public Camera levelStartCutsceneCamera;

	/// <summary>
	/// After the boar death cutscene, each gate's Animator gets its "Open" bool set to true.
	/// </summary>
	public Gate[] gatesToOpenAfterBoar;

	public AudioClip levelAudioClip;

	public GameObject pressStartToJoinText;

	public PostProcessingProfile deathPostProcessing;

	/// <summary>
	/// Cached once in Start and read only by the flesh zombie cutscene; the other methods call
	/// IsSinglePlayer() each time, which also reflects joins and leaves made later by
	/// SpawnSecondPlayer.
	/// </summary>
	private bool _isSinglePlayer;
	private bool _goingToScore = false;
	/// <summary>
	/// Kept so onSceneUnload can stop a running intro.
	/// </summary>
	private Coroutine _introHandler;
	private EndLevelMenuCtrl _endLevelMenuCtrl;
	/// <summary>
	/// "Started" flags are set inside the coroutines so repeated sensor hits don't start a cutscene
	/// twice; "Played" flags are set at the end of each cutscene and feed the death classification
	/// in onPlayerDeath.
	/// </summary>
	private bool _levelStartCutsceneStarted;
	private bool _boarCutsceneStarted;
	private bool _boarCutscenePlayed;
	private bool _boarDeathCutscenePlayed;
	private bool _ramCutsceneStarted;
	private bool _ramCutscenePlayed;
	private bool _fleshZombieCutscenePlayed;
	private bool _ramDeathCutscenePlayed;
	private bool _hintWallJumpPlayerFound;
	private bool _hintWallJumpTextPlayerFound;
	/// <summary>
	/// One-shot guard for OnLevelAreaPlayerFound.
	/// </summary>
	private bool _aPlayerEnteredLevelArea;
	private int _boarRespawns;
	private int _ramRespawns;
	/// <summary>
	/// Seconds for each fade step; a cutscene fades to colour, swaps cameras while covered, then
	/// fades back over this time.
	/// </summary>
	private const float CUTSCENES_FADE_TIME = 0.2f;
	private CameraController _cameraCtrl;
	private bool _awoken;
	/// <summary>
	/// Stays false until Rhino first enters the level area; until then SpawnSecondPlayer returns at
	/// once, so the second player can't join during the opening.
	/// </summary>
	private bool _canSpawnSecondPlayer;
	private Animator _animator;
	private UIPromptIndicatorCtrl _promptIndicator;
	private GameObject _targetPlayer;
	private EntityCtrl _targetEntity;
	private Coroutine _delayer;
	private UIPromptsManager _promptsManager;
	/// <summary>
	/// Most recent checkpoint that reported a player; null until the first one does, which makes
	/// BadEndQuick fall back to the spawn-point respawn.
	/// </summary>
	private CheckpointCtrl _lastCheckpoint;
	private PlayerController _lastPlayer;
	private bool _levelStartCutsceneEnded;
	private const int PlayerOneID = 1;
	private const int PlayerTwoID = 2;

	/// <summary>
	/// Rebuilt on each access from rhino and metalRhino, keeping only non-null, active objects, so
	/// every loop over players skips a deactivated metalRhino; in single-player this yields rhino
	/// alone.
	/// </summary>
	private IEnumerable<PlayerController> players
	{
		get
		{
			List<PlayerController> playerList = new List<PlayerController>
			{
				rhino, metalRhino
			};

			return playerList.Where(player => player != null && player.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Hides the ram and flesh zombie objects, both life bars, the player one UI and the join text
	/// until story events show them, and writes 1 to "game_players" so the level starts
	/// single-player until a second player joins.
	/// </summary>
	void Awake()
	{
		if (!_awoken)
		{
			_awoken = true;
			Instance = this;
		}

		_endLevelMenuCtrl = FindObjectOfType<EndLevelMenuCtrl>();
		_promptsManager = FindObjectOfType<UIPromptsManager>();
		fleshZombieCutsceneInstance.gameObject.SetActive(false);
		ramPlayerInstance.gameObject.SetActive(false);
		ramCutsceneInstance.gameObject.SetActive(false);
		boarLifeBar.SetActive(false);
		ramLifeBar.SetActive(false);
		PlayerPrefs.SetInt("game_players", 1);
		playerOneUI.SetActive(false);
		pressStartToJoinText.SetActive(false);

        if (autoDetectPlayers)
        {
            PlayableCharacterCtrl[] controllers = Utilities.GetAllPlayableCharacters();

            if (controllers.Length < 2)
            {
                throw new Exception(LogTag + "Both players must be in the scene");
            }

            rhino = Utilities.GetPlayableCharacterByIndex(1);
            metalRhino = Utilities.GetPlayableCharacterByIndex(2);
        }
    }

	/// <summary>
	/// Subscribes to scene, boss death, sensor, hit collider and checkpoint events. Awake has
	/// already written 1 to "game_players", so IsSinglePlayer here returns true unless the value
	/// changes in between.
	/// </summary>
	void Start()
	{
		SceneManager.SceneLoaded += onSceneLoaded;
		SceneManager.SceneUnload += onSceneUnload;
		SceneManager.SceneUnloaded += onSceneUnloaded;

		boarPlayerInstance.Death += OnBoarDeath;
		ramPlayerInstance.Death += OnRamDeath;

		fallDeathSensor.PlayerFound += OnFallenPlayerFound;
		hintWallJumpTextSensor.PlayerFound += OnWallHintTextPlayerFound;
		hintWallJumpSensor.PlayerFound += OnWallHintPlayerFound;
		levelAreaSensor.PlayerFound += OnLevelAreaPlayerFound;

		// Subscribe to hit ctrl of boar to know hit type in cutscene
		var boarHitColliderList = boarPlayerInstance.GetComponentsInChildren<HitCollider>().ToList();
		boarHitColliderList.ForEach(hc => {
			hc.AfterHitReceived += OnBoarAfterHitReceived;
		});

		var ramHitColliderList = ramPlayerInstance.GetComponentsInChildren<HitCollider>().ToList();
		ramHitColliderList.ForEach(hc => {
			hc.AfterHitReceived += OnRamAfterHitReceived;
		});

		foreach (var cp in checkpoints) {
			cp.PlayerFound += OnCheckpointPlayerFound;
		}

		_cameraCtrl = Camera.main.GetComponentInParent<CameraController>();

		_isSinglePlayer = IsSinglePlayer();

		// metalRhino is deactivated, so the players property skips it from now on.
		if(_isSinglePlayer) {
			_playersInGame = 1;
			if (metalRhino != null)
            {
				metalRhino.gameObject.SetActive(false);
            }
			playerTwoUI.gameObject.SetActive(false);
		}
		else {
			_playersInGame = 2;
			rhino.transform.position = rhinoLevelSpawn.position;
			metalRhino.transform.position = metalRhinoLevelSpawn.position;
			pressStartToJoinText.SetActive(false);

			doIntro = true;
		}

		// Input is off and the camera stops following so intro can drive the players; intro turns
		// both back on when it finishes.
		if (doIntro) {
			foreach (var p in players) {
				p.inputCtrl.enabled = false;
				_cameraCtrl.UnfollowPlayer(p);
			}
		}

		pauseMenuManager.enableInput = true;

		// Only players active at this point get the Death handler; SpawnSecondPlayer adds it for
		// metalRhino when it joins later.
		foreach (var p in players) {
			p.Death += onPlayerDeath;
		}
	}

    private void Update()
    {
		// Player 2's pause button asks to join; SpawnSecondPlayer ignores the request before the
		// level area is reached or while two players are in.
		if (InputManager.GetInputDown(InputManager.InputSource.Player2, InputManager.InputAction.Pause))
        {
			SpawnSecondPlayer();
        }
    }

    private void OnCheckpointPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// The sender is the checkpoint itself, because Start subscribed this handler on every
		// entry of checkpoints.
		_lastCheckpoint = (CheckpointCtrl)sender;
	}

	private void OnRamAfterHitReceived(object sender, HitDetectedEventArgs e)
	{
		// Acts only once the ram is dead, so the hit that killed it picks the cutscene skeleton:
		// an offender named "Rhino" selects the Rhino data, any other name the MetalRhino data.
		if (ramPlayerInstance.dead)
		{
			if (e.offender.gameObject.name == "Rhino")
			{
				SetCutsceneSkeletonData(rhinoSkeletonData);
				SetCutsceneSkin(rhinoSkinName);
			}
			else
			{
				SetCutsceneSkeletonData(metalRhinoSkeletonData);
				SetCutsceneSkin(metalRhinoSkinName);
			}
		}
	}

	private void OnBoarAfterHitReceived(object sender, HitDetectedEventArgs e)
	{
		// Same as the ram handler, except that only the names "Rhino" and "MetalRhino" change the
		// skeleton; any other offender leaves it as it was.
		if (boarPlayerInstance.dead)
		{
			if (e.offender.gameObject.name == "Rhino")
			{
				SetCutsceneSkeletonData(rhinoSkeletonData);
				SetCutsceneSkin(rhinoSkinName);
			}
			else if (e.offender.gameObject.name == "MetalRhino")
			{
				SetCutsceneSkeletonData(metalRhinoSkeletonData);
				SetCutsceneSkin(metalRhinoSkinName);
			}	
		}
	}

	private void OnLevelAreaPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// Only the first Rhino entry counts; it unlocks second-player joining, shows player one's
		// UI and the join text, and announces the level clip.
		if (!_aPlayerEnteredLevelArea && e.player.character == PlayerController.Character.Rhino)
		{
			_aPlayerEnteredLevelArea = true;
			_canSpawnSecondPlayer = true;

			playerOneUI.SetActive(true);
			pressStartToJoinText.SetActive(true);

			PlayerEnteredLevelArea?.Invoke(new PlayerEnteredAreaEventArgs
			{
				newClip = this.levelAudioClip
			});
		}
	}

	/// <summary>
	/// Checks if a player is inside the hint sensor for wall jump
	/// </summary>
	private void OnWallHintTextPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// Hides the wall-jump text once, and only if it is still active when Rhino enters.
		if (!_hintWallJumpTextPlayerFound && e.player.character == PlayerController.Character.Rhino && hintWallJumpText.activeSelf)
		{
			_hintWallJumpTextPlayerFound = true;

			hintWallJumpText.SetActive(false);
		}
	}


	private void OnWallHintPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// Shows the wall-jump message box once, on Rhino's first entry.
		if (!_hintWallJumpPlayerFound && e.player.character == PlayerController.Character.Rhino)
		{
			_hintWallJumpPlayerFound = true;

			MessageBoxManager.Instance.Show(string.Empty, hintWallJumpMessage);
		}
	}

	private void OnFallenPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// Setting life to zero raises Death, and the death handler counts this player as out.
		e.player.life = 0;
	}

	private void OnRamDeath(PlayerController playerController)
	{
		StartCoroutine(PlayRamDeathCutscene());
	}

	private void OnBoarDeath(PlayerController playerController)
	{
		StartCoroutine(PlayBoarDeathCutsene());
	}

	/// <summary>
	/// Unsubscribes scene events and removes onPlayerDeath from the players active at this moment.
	/// </summary>
	void OnDestroy()
	{
		SceneManager.SceneLoaded -= onSceneLoaded;
		SceneManager.SceneUnload -= onSceneUnload;
		SceneManager.SceneUnloaded -= onSceneUnloaded;

		foreach (var p in players) {
			p.Death -= onPlayerDeath;
		}
	}

	/// <summary>
	/// Sensor handlers are attached while enabled and removed in OnDisable.
	/// </summary>
	void OnEnable()
	{
		endSensor.PlayerFound += onEndPlayerFound;
		levelStartCutsceneSensor.PlayerFound += OnLevelStartCutscenePlayerFound;
		bombCutsceneSensor.PlayerFound += OnBombCutscenePlayerFound;
		ramCutsceneSensor.PlayerFound += OnRamCutscenePlayerFound;

		SceneManager.SceneLoadedAsync += OnSceneLoadedAsync;
	}

	void OnDisable()
	{
		endSensor.PlayerFound -= onEndPlayerFound;
		levelStartCutsceneSensor.PlayerFound -= OnLevelStartCutscenePlayerFound;
		bombCutsceneSensor.PlayerFound -= OnBombCutscenePlayerFound;
		ramCutsceneSensor.PlayerFound -= OnRamCutscenePlayerFound;

		SceneManager.SceneLoadedAsync -= OnSceneLoadedAsync;

		bombCutsceneSensor.PlayerFound -= OnBombCutscenePlayerFound;
	}

	private void onEndPlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// only rhino at the end
		if (e.player.character == PlayerController.Character.Rhino) {
			StartCoroutine(outro(e.player));
			// Disabling the sensor keeps the outro from starting a second time.
			this.endSensor.gameObject.SetActive(false);
		}
	}

	void OnBombCutscenePlayerFound(object sender, PlayerSensorEventArgs e)
	{
		// _boarCutsceneStarted is set before PlayBoarCutscene's first yield, so it is already true
		// when StartCoroutine returns.
		if (e.player.character == PlayerController.Character.Rhino && !_boarCutsceneStarted)
		{
			StartCoroutine(PlayBoarCutscene());
		}
	}

	void OnLevelStartCutscenePlayerFound(object sender, PlayerSensorEventArgs e)
	{
		if (e.player.character == PlayerController.Character.Rhino && !_levelStartCutsceneStarted)
		{
			StartCoroutine(PlayLevelStartCutscene());
		}
	}

	void OnRamCutscenePlayerFound(object sender, PlayerSensorEventArgs e)
	{
		if (e.player.character == PlayerController.Character.Rhino && !_ramCutsceneStarted)
		{
			StartCoroutine(PlayRamCutscene());
		}
	}

	/// <summary>
	/// Collects living enemies of the four listed characters under the group.
	/// GetComponentsInChildren without includeInactive skips inactive objects, so the array holds
	/// what is active now; cutscenes reuse it later to reactivate and re-enable the same enemies.
	/// </summary>
	private PlayerController[] GetEnemiesInGroup(GameObject group)
	{
		return group.GetComponentsInChildren<PlayerController>()
						.Where(player => player.character == PlayerController.Character.SheepNew || player.character == PlayerController.Character.Ram
						|| player.character == PlayerController.Character.FleshZombie || player.character == PlayerController.Character.Boar)
						.Where(player => player.life > 0)
						.ToArray();
	}

	/// <summary>
	/// Duck means the Tech input and a downward vertical input at the same time; either alone
	/// returns false.
	/// </summary>
	private bool GetDuckInput()
	{
		bool inputPressedTech = InputManager.GetInput(InputManager.InputAction.Tech) > 0;
		bool inputPressedDown = InputManager.GetInput(InputManager.InputAction.MoveVertical) < 0;

		return inputPressedTech && inputPressedDown;
	}

	/// <summary>
	/// Must run before PlayPrompt or StopPrompt, which use _promptIndicator; attaches the "Duck"
	/// prompt to the cutscene Rhino at a fixed offset, seen through boarCutsceneCamera, unless it
	/// is already showing.
	/// </summary>
	private void InitPrompt()
    {
		_targetEntity = this.rhinoCutsceneInstance.GetComponent<EntityCtrl>();
		_promptIndicator = _promptsManager.GetPrompt("Duck");
		if (!_promptIndicator.showing)
		{
			_promptIndicator.Init(new Vector3(2f, 1.13f, 0), _targetEntity, false, boarCutsceneCamera);
		}
	}

	private void PlayPrompt()
	{
		if (!_promptIndicator.showing)
		{
			_promptIndicator.PlayAnimation(false);
		}
	}

	private void StopPrompt()
	{
		_promptIndicator.StopAnimation();
	}

	/// <summary>
	/// Uses real-time seconds, so the delay ignores Time.timeScale.
	/// </summary>
	private IEnumerator ShowPrompt(float delay)
    {
		yield return new WaitForSecondsRealtime(delay);
		PlayPrompt();
	}

	IEnumerator PlayLevelStartCutscene()
	{
		// The cutscene waits 0.1 seconds, then sets _levelStartCutsceneStarted.
		yield return new WaitForSeconds(.1f);

		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "LevelStart"
		});

		_levelStartCutsceneStarted = true;

		// PlayableDirector.duration is a double in seconds; it is cast to float for WaitForSeconds
		// below.
		var timelineDuration = levelStartCutsceneDirector.duration;

		var enemies = GetEnemiesInGroup(streetsEnemyGroup);

		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		// Puts every player and enemy back on its actions FSM with a RESET event so none carries a
		// state into the cutscene.
		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		ActivateHitController(rhino, false);
		ActivateHitController(metalRhino, false);

		// Only renderers are hidden; the players stay active while the timeline plays.
		SetGameObjectVisible(rhino.gameObject, false);
		SetGameObjectVisible(metalRhino.gameObject, false);

		// The camera swap happens while the screen is fully coloured, so the cut is never seen.
		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		levelStartCutsceneCamera.gameObject.SetActive(true);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		levelStartCutsceneDirector.Play();
		ShowBlackBars();

		yield return new WaitForSeconds((float)timelineDuration);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		levelStartCutsceneCamera.gameObject.SetActive(false);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		HideBlackBars();

		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);

		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		SetGameObjectVisible(rhino.gameObject, true);
		SetGameObjectVisible(metalRhino.gameObject, true);

		_levelStartCutsceneEnded = true;

		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "LevelStart"
		});
	}

	/// <summary>
	/// Runs in three phases: the intro timeline, a tutorial timeline that pauses until the player
	/// ducks, and the boar fight setup.
	/// </summary>
	private IEnumerator PlayBoarCutscene()
	{
		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "Boar"
		});

		_boarCutsceneStarted = true;

		var timelineDuration = bombCutsceneDirector.duration;

		var enemies = GetEnemiesInGroup(bombEnemyGroup);

		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		ActivateHitController(rhino, false);
		ActivateHitController(metalRhino, false);

		SetGameObjectVisible(rhino.gameObject, false);
		SetGameObjectVisible(metalRhino.gameObject, false);

		SetGameObjectVisible(bombCutsceneInstance, false);

		_promptsManager.StopAllAnimations();

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		bombCutsceneCamera.SetActive(true);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		bombCutsceneDirector.Play();
		ShowBlackBars();

		mainAudioBackground.Stop();
		boarAudioBackground.Play();

		yield return new WaitForSeconds((float)timelineDuration);

		EnablePlayersInput(false);
		
		bombCutsceneCamera.SetActive(false);
		
		HideBlackBars();
		this.InitPrompt();
		boarTutorialCutsceneCamera.SetActive(true);
		var tutorialTimelineDuration = boarTutorialCutsceneDirector.duration;
		boarTutorialCutsceneDirector.Play();
		StartCoroutine(ShowPrompt(boarPromptSpawnTimeStamp));

		// Example: with a 6-second tutorial timeline and a 2.5-second stop stamp, the timeline
		// pauses at 2.5 s, waits for duck input, then runs the remaining 3.5 s.
		yield return new WaitForSeconds(boarTutorialStopTimeStamp);

		boarTutorialCutsceneDirector.Pause();

		// Yields one frame at a time with no timeout, so the tutorial stays paused until
		// GetDuckInput returns true.
		while (!GetDuckInput())
		{
			yield return null;
		}
		StopPrompt();
		boarTutorialCutsceneDirector.Resume();
		StopPrompt();

		yield return new WaitForSeconds((float)tutorialTimelineDuration - boarTutorialStopTimeStamp);

		boarTutorialCutsceneCamera.SetActive(false);
		rhinoCutsceneInstance.SetActive(false);

		// The cutscene boar is swapped for the playable one at boarSpawnFight before the fade.
		boarCutsceneInstance.gameObject.SetActive(false);
		boarPlayerInstance.gameObject.SetActive(true);
		boarPlayerInstance.transform.position = boarSpawnFight.position;
		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		// The left gate sensor is switched off and the bomb gate's "Open" bool cleared.
		leftGateSensor.gameObject.SetActive(false);
		bombGateAnimator.SetBool("Open", false);

		// Reactivates the enemies captured before the cutscene.
		foreach (var e in enemies)
		{
			e.gameObject.SetActive(true);
		}

		// Move players to now (before player respawn)
		if (PlayerIsReadyForSpawn(rhino))
		{
			rhino.transform.position = rhinoBoarCutsceneSpawn.position;
		}

		if (PlayerIsReadyForSpawn(metalRhino))
		{
			metalRhino.transform.position = metalRhinoBoarCutsceneSpawn.position;			
		}

		// Four frames pass after the moves and reactivations before AI, input and hit controllers
		// come back on.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);

		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		SetGameObjectVisible(bombCutsceneInstance, false);

		// A player who was down before the fight comes back next to the living partner.
		RespawnDeadPlayer();

		SetGameObjectVisible(rhino.gameObject, true);
		SetGameObjectVisible(metalRhino.gameObject, true);
		boarLifeBar.SetActive(true);

		_boarCutscenePlayed = true;
		
		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "Boar"
		});
	}

	/// <summary>
	/// Revives a dead partner at the living one's position. Rhino is checked first, then metalRhino
	/// if active; when both are dead the second check wins, so metalRhino is revived at Rhino's
	/// spot. Does nothing when neither is dead, and otherwise sets _playersInGame to 2.
	/// </summary>
	private void RespawnDeadPlayer()
	{
		PlayerController deadUnit = null;
		PlayerController aliveUnit = null;
		if (rhino.dead)
		{
			deadUnit = rhino;
			aliveUnit = metalRhino;
		}

		if (metalRhino.dead && metalRhino.gameObject.activeSelf)
		{
			deadUnit = metalRhino;
			aliveUnit = rhino;
		}

		if (deadUnit == null)
		{
			return;
		}

		deadUnit.life = deadUnit.maxLife;
		deadUnit.dead = false;
		deadUnit.actionsFsm.Fsm.Event("RESET");
		deadUnit.reactionsFsm.Fsm.Event("RESET");

		deadUnit.transform.position = aliveUnit.transform.position;

		_cameraCtrl.FollowPlayer(deadUnit);

		_playersInGame = 2;
	}

	/// <summary>
	/// Started by the boar's Death event. The bomb is detached from the boar and placed at its
	/// spawn, and the boar's item slot is cleared. Barrels and the sheep group are hidden for the
	/// cutscene, and the playable boar is swapped for the cutscene boar under the first fade.
	/// </summary>
	private IEnumerator PlayBoarDeathCutsene()
	{
		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "BoarDeath"
		});

		var timelineDuration = boarDeathCutsceneDirector.duration;

		var enemies = GetEnemiesInGroup(bombEnemyGroup);
		
		// FindObjectsOfType returns only active objects, so the barrels must be captured before
		// ActivateBarrels(false) hides them; the same array turns them back on at the end.
		var barrels = FindObjectsOfType<BarrelProperties>();

		var boarItemSlot = boarPlayerInstance.GetComponentInChildren<ItemSlot>();

		_promptsManager.StopAllAnimations();

		bombInstance.transform.SetParent(null);
		bombInstance.gameObject.SetActive(true);
		bombInstance.transform.position = bombBoarDeathCutsceneSpawn.position;

		boarItemSlot.item = null;
		boarLifeBar.SetActive(false);
		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		boarDeathSheepGroup.SetActive(false);

		ActivateBarrels(false, barrels);

		ActivateHitController(rhino, false);
		SetGameObjectVisible(bombCutsceneInstance, true);
		SetGameObjectVisible(rhinoCutsceneInstance, true);

		// metalRhino's hit controller is only turned off in two-player mode.
		if (!IsSinglePlayer())
		{
			ActivateHitController(metalRhino, false);
		}		

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		boarCutsceneInstance.gameObject.SetActive(true);
		boarPlayerInstance.gameObject.SetActive(false);

		boarDeathCutsceneCamera.SetActive(true);
		SetPlayerVisible(rhino, false);
		SetPlayerVisible(metalRhino, false);
		boarDeathCutsceneDirector.Play();
		ShowBlackBars();

		boarAudioBackground.Stop();
		boarDeathAudioBackground.Play();

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		yield return new WaitForSeconds((float)timelineDuration);
		rhinoCutsceneInstance.gameObject.SetActive(false);
		// After the timeline the cutscene boar is left at boarSpawnCry.
		boarCutsceneInstance.transform.position = boarSpawnCry.position;
		bombCutsceneInstance.SetActive(false);

		if (rhino != null)
		{
			rhino.gameObject.SetActive(true);
		}
		if (metalRhino != null && !IsSinglePlayer())
		{
			metalRhino.gameObject.SetActive(true);
		}

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		// Under the second fade, the bomb's "Mesh" child is shown, its "Indicator" child hidden
		// and its SphereCollider enabled.
		bombInstance.gameObject.SetActive(true);
		bombInstance.transform.Find("Mesh").gameObject.SetActive(true);
		bombInstance.transform.Find("Indicator").gameObject.SetActive(false);
		bombInstance.GetComponent<SphereCollider>().enabled = true;

		var gates = gatesToOpenAfterBoar.Select(g => g.GetComponent<Animator>()).ToList();
		gates.ForEach(gp => {
			gp.SetBool("Open", true);
		});

		HideBlackBars();
		boarDeathCutsceneCamera.SetActive(false);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		foreach (var e in enemies)
		{
			e.gameObject.SetActive(true);
		}

		if (PlayerIsReadyForSpawn(rhino))
		{
			rhino.transform.position = rhinoBoarDeathCutsceneSpawn.position;
		}
		// metalRhino is placed only when it is ready to spawn and the game is in two-player mode.
		if (PlayerIsReadyForSpawn(metalRhino) && !IsSinglePlayer())
		{
			metalRhino.transform.position = metalRhinoBoarDeathCutsceneSpawn.position;
		}

		SetPlayerVisible(rhino, true);
		SetPlayerVisible(metalRhino, true);
		bombInstance.transform.position = bombBoarDeathCutsceneSpawn.position;
		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		boarDeathSheepGroup.SetActive(true);
		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);

		ActivateBarrels(true, barrels);

		ActivateHitController(boarPlayerInstance, true);
		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		SetGameObjectVisible(rhinoCutsceneInstance, false);

		// Crossfades back to the main background track, passing 0.08 to both fade calls.
		StartCoroutine(AudioManager.Instance.StartFadeOutCoroutine(boarDeathAudioBackground, 0.08f));
		StartCoroutine(AudioManager.Instance.StartFadeInCoroutine(mainAudioBackground, 0.08f));

		_boarDeathCutscenePlayed = true;
		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "BoarDeath"
		});
	}

	/// <summary>
	/// True only for a player that is not dead and is active in the hierarchy with its component
	/// enabled.
	/// </summary>
	private bool PlayerIsReadyForSpawn(PlayerController character)
	{
		return !character.dead && character.isActiveAndEnabled;
	}

	/// <summary>
	/// Same pattern as the boar cutscene without the tutorial phase. _ramCutsceneStarted is set
	/// before the first yield, the cutscene ram replaces the playable one, and the playable ram
	/// returns at ramSpawnFight when it ends.
	/// </summary>
	private IEnumerator PlayRamCutscene()
	{
		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "Ram"
		});

		_ramCutsceneStarted = true;

		_promptsManager.StopAllAnimations();

		ramCutsceneInstance.gameObject.SetActive(true);
		var timelineDuration = ramCutsceneDirector.duration;

		var enemies = GetEnemiesInGroup(ramEnemyGroup);

		ramPlayerInstance.gameObject.SetActive(false);
		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		ActivateHitController(ramPlayerInstance, false);
		ActivateHitController(rhino, false);
		ActivateHitController(metalRhino, false);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		ramCutsceneCamera.SetActive(true);
		ramCutsceneDirector.Play();
		ShowBlackBars();

		mainAudioBackground.Stop();
		ramAudioBackground.Play();

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		yield return new WaitForSeconds((float)timelineDuration);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		HideBlackBars();
		ramCutsceneCamera.SetActive(false);
		ramCutsceneInstance.gameObject.SetActive(false);

		ramPlayerInstance.gameObject.SetActive(true);
		ramPlayerInstance.transform.position = ramSpawnFight.position;
		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);

		ActivateHitController(ramPlayerInstance, true);
		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		RespawnDeadPlayer();
		ramLifeBar.SetActive(true);
		_ramCutscenePlayed = true;

		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "Ram"
		});
	}

	/// <summary>
	/// Started by the ram's Death event. rhinoCutscene, already skinned by OnRamAfterHitReceived
	/// after the killing hit, is shown for the timeline. Afterwards the cutscene ram loops its cry
	/// animation at ramSpawnDead, the ram drops its item, and the final card is moved to its spawn.
	/// </summary>
	private IEnumerator PlayRamDeathCutscene()
	{
		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "RamDeath"
		});

		var timelineDuration = ramDeathCutsceneDirector.duration;

		var enemies = GetEnemiesInGroup(ramEnemyGroup);
		var barrels = FindObjectsOfType<BarrelProperties>();

		var ramItemSlot = ramPlayerInstance.GetComponentInChildren<ItemSlot>();

		_promptsManager.StopAllAnimations();

		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		ramSheepGroup.SetActive(false);

		ActivateBarrels(false, barrels);

		ActivateHitController(rhino, false);

		ramLifeBar.SetActive(false);

		if (!IsSinglePlayer())
		{
			ActivateHitController(metalRhino, false);
		}

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		rhinoCutscene.gameObject.SetActive(true);

		ramCutsceneInstance.gameObject.SetActive(true);
		ramPlayerInstance.gameObject.SetActive(false);
		rhinoCutsceneInstance.gameObject.SetActive(false);

		ramDeathCutsceneCamera.SetActive(true);
		SetPlayerVisible(rhino, false);
		SetPlayerVisible(metalRhino, false);
		ramDeathCutsceneDirector.Play();
		ShowBlackBars();

		ramAudioBackground.Stop();
		ramDeathAudioBackground.Play();

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		yield return new WaitForSeconds((float)timelineDuration);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		HideBlackBars();
		ramDeathCutsceneCamera.SetActive(false);
		var skelAnim = ramCutsceneInstance.GetComponentInChildren<SkeletonAnimation>();
		// Track 0 with loop true keeps the cutscene ram on this animation indefinitely.
		skelAnim.AnimationState.SetAnimation(0, "R_RhinoGrab_Finisher_Cry", true);
		rhinoCutsceneInstance.gameObject.SetActive(false);
		ramCutsceneInstance.transform.position = ramSpawnDead.position;

		if (rhino != null)
		{
			rhino.gameObject.SetActive(true);
		}
		if (metalRhino != null && !IsSinglePlayer())
		{
			metalRhino.gameObject.SetActive(true);
		}

		// dropItem on the ram's item slot is called with false.
		ramItemSlot.dropItem(false);

		foreach (var e in enemies)
		{
			e.gameObject.SetActive(true);
		}

		SetPlayerVisible(rhino, true);
		SetPlayerVisible(metalRhino, true);
		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		ramSheepGroup.SetActive(true);
		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);
		ActivateBarrels(true, barrels);

		ActivateHitController(boarPlayerInstance, true);
		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		rhinoCutscene.gameObject.SetActive(false);
		// Rhino goes to ramSpawnFight and metalRhino to ramSpawnDead; dead players are not moved
		// and FSMs are not reset.
		MovePlayers(ramSpawnFight, ramSpawnDead, false);
		MoveItem(finalAccessCard, finalCardSpawn);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		_ramDeathCutscenePlayed = true;

		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "RamDeath"
		});
	}

	/// <summary>
	/// Started by pickupCard on the first "AccessCard". Players are moved to their flesh zombie
	/// spawns facing left while the screen is coloured. When the cutscene ends, a dead partner is
	/// revived and living enemies' AI is restarted without restoring their life.
	/// </summary>
	private IEnumerator PlayFleshZombieCutscene()
	{
		CutsceneStarted?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "FleshZombie"
		});

		fleshZombieCutsceneInstance.gameObject.SetActive(true);

		var timelineDuration = fleshzombieCutsceneDirector.duration;
		var enemies = GetEnemiesInGroup(fleshZombieEnemyGroup);

		_promptsManager.StopAllAnimations();
		// Waits half a second after stopping prompt animations before freezing AI and input.
		yield return new WaitForSeconds(.5f);

		EnableEnemiesAi(enemies, false);
		EnablePlayersInput(false);

		ResetPlayersFSM();
		ResetEnemiesFSM(enemies);

		fleshZombieCutsceneCamera.gameObject.SetActive(true);

		ActivateHitController(fleshZombieCutsceneInstance, false);

		ActivateHitController(rhino, false);
		ActivateHitController(metalRhino, false);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		fleshZombieCutsceneCamera.gameObject.SetActive(true);
		rhino.transform.position = rhinoSpawnFleshZombie.position;
		rhino.facingRight = false;

		// Uses the value cached in Start, not a fresh IsSinglePlayer() call.
		if (!_isSinglePlayer)
		{
			metalRhino.transform.position = metalRhinoSpawnFleshZombie.position;
			metalRhino.facingRight = false;
		}

		fleshzombieCutsceneDirector.Play();
		ShowBlackBars();

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		yield return new WaitForSeconds((float)timelineDuration);

		yield return Fader.FadeToColor(CUTSCENES_FADE_TIME, false, true);
		HideBlackBars();

		fleshZombieCutsceneCamera.SetActive(false);
		ActivateHitController(fleshZombieCutsceneInstance, true);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);
		EnableEnemiesAi(enemies, true);
		EnablePlayersInput(true);

		ActivateHitController(fleshZombieCutsceneInstance, true);
		ActivateHitController(rhino, true);
		ActivateHitController(metalRhino, true);

		RespawnDeadPlayer();
		// resetLife false restarts enemy FSMs but keeps their current life.
		ResetLivingEnemiesAI(false);

		_fleshZombieCutscenePlayed = true;
		CutsceneEnded?.Invoke(this, new CutsceneEventArgs
		{
			cutsceneName = "FleshZombie"
		});
	}

	private IEnumerator ShowParryHint()
	{
		yield return new WaitForSeconds(0.3f);

		MessageBoxManager.Instance.Show(string.Empty, hintParryMessage);
	}

	private IEnumerator ShowBarrelRunHint()
	{
		yield return new WaitForSeconds(CUTSCENES_FADE_TIME);

		MessageBoxManager.Instance.Show(string.Empty, hintBarrelRun);
	}

	/// <summary>
	/// After introDelay, each active player loops its "RUN" animation and is pushed at
	/// introVelocity for introTime seconds; then velocities are zeroed, FSMs reset and input and
	/// camera following restored.
	/// </summary>
	IEnumerator intro()
	{
		var cameraCtrl = Camera.main.GetComponentInParent<CameraController>();
		EnablePlayersInput(false);

		yield return new WaitForSeconds(introDelay);
		var rigidbodies = new List<Rigidbody>();
		foreach (var p in players) {
			var skel = p.GetComponentInChildren<SkeletonAnimation>();
			skel.AnimationState.SetAnimation(0, "RUN", true);
			rigidbodies.Add(p.GetComponent<Rigidbody>());
		}
		// The velocity is rewritten every frame, so the run holds a constant speed; for example,
		// introTime 1.5 at 60 fps gives about 90 frames.
		for (var t = 0.0f; t <= introTime; t += Time.deltaTime) {
			foreach (var rigidbody in rigidbodies) {
				rigidbody.velocity = introVelocity;
			}
			yield return null;
		}
		foreach (var rigidbody in rigidbodies) {
			rigidbody.velocity = Vector3.zero;
		}
		foreach (var p in players) {
			p.actionsFsm.Fsm.Event("RESET");
			p.inputCtrl.enabled = true;
			cameraCtrl.FollowPlayer(p);
		}

		EnablePlayersInput(true);
	}

	/// <summary>
	/// Plays the win sequence for the character that reached the end sensor. Input is cut for all
	/// players, the winner's FSM gets "G_BUSY", it loops "RUN", goes kinematic and moves to the
	/// Spawning layer. It is pushed for outroTime * 0.25 s, then the end image holds for outroTime
	/// * 1.8 s before moving to the menu scene; outroTime 4 gives a 1 s push and a 7.2 s hold.
	/// </summary>
	IEnumerator outro(PlayerController winner)
	{
		endLevelImage.sprite = goodEndSprite;
		foreach (var p in players) {
			p.inputCtrl.enabled = false;
		}
		winner.actionsFsm.Fsm.Event("G_BUSY");
		winner.GetComponentInChildren<SkeletonAnimation>().AnimationState.SetAnimation(0, "RUN", true);
		winner.GetComponentInChildren<FsmCtrl>().IsKinematic = true;

		winner.gameObject.layer = Layers.Spawning;

		yield return Fader.FadeToColor(false, true);
		for (var t = 0.0f; t <= outroTime * 0.25f; t += Time.deltaTime) {
			winner.GetComponentInChildren<Rigidbody>().velocity = outroVelocity;
			yield return null;
		}

		// Pause menu input is turned off so the menu can't open over the end sequence.
		this.pauseMenuManager.enableInput = false;
		Camera.main.GetComponentInParent<CameraController>().UnfollowPlayer(winner);
		endLevelAnimator.SetTrigger("Image");
		yield return new WaitForSeconds(1);
		yield return Fader.FadeToTransparent(false, 0, true);

		yield return new WaitForSeconds(outroTime * 1.8f);
		yield return Fader.FadeToColor(false, true);
		SceneManager.transitionTo(Scenes.UI_Menu);
	}

	/// <summary>
	/// Targets every living PlayerController that has an FsmCtrl and is not a Rhino or Environment
	/// character. With resetLife true, life is restored for all but Boar and Ram, so boss damage
	/// carries over a respawn.
	/// </summary>
	private void ResetLivingEnemiesAI(bool resetLife = true)
	{
		var enemies = FindObjectsOfType<PlayerController>().Where(p => p.character != (PlayerController.Character.Rhino))
																				.Where(p => p.dead == false)
																				.Where(p => p.character != PlayerController.Character.Environment)
																				.Where(p => p.FsmCtrl != null);

		foreach (var enemy in enemies)
		{
			if (resetLife && (enemy.character != PlayerController.Character.Boar && enemy.character != PlayerController.Character.Ram))
			{
				enemy.life = enemy.maxLife;
			}

			// Setting IsKinematic true and then false in the same call leaves the AI enabled,
			// after passing through the disabled state.
			enemy.FsmCtrl.IsKinematic = true;
			enemy.FsmCtrl.IsKinematic = false;
		}
	}

	/// <summary>
	/// Fades in the death post-processing profile (0.5 and 2 passed to ChangeProfile) and waits 2
	/// seconds. It then respawns at the last checkpoint if one was reached, or otherwise uses the
	/// DeathSituation spawn logic.
	/// </summary>
	private IEnumerator BadEndQuick() {
		PostProcessingManager.Instance.ChangeProfile(this.deathPostProcessing, 0.5f, 2f, true);
		yield return new WaitForSeconds(2f);
		if (_lastCheckpoint != null)
		{
			RespawnPlayers(_lastCheckpoint);
		}
		else
		{
			RespawnPlayers();
		}
	}

	IEnumerator badEnd()
	{
		endLevelImage.sprite = badEndSprite;
		yield return new WaitForSeconds(outroTime * 1.5f);
		yield return Fader.FadeToColor(false, true);
		this.pauseMenuManager.enableInput = false;
		endLevelAnimator.SetTrigger("Image");
		yield return new WaitForSeconds(1);
		yield return Fader.FadeToTransparent(false, 0, true);
		yield return new WaitForSeconds(outroTime * 1.8f);
		yield return Fader.FadeToColor(false, true);
		endLevelAnimator.SetTrigger("Stop");
		_endLevelMenuCtrl.Show(true);
		yield return Fader.FadeToTransparent(false, 0, true);
	}

	/// <summary>
	/// Dispatches on cardId and raises each event only the first time its card is picked up. The
	/// first "AccessCard" also starts the flesh zombie cutscene once. Unknown ids do nothing.
	/// </summary>
	public void pickupCard(AccessCard card)
	{
		if (card.cardId == "AccessCard")
		{
			if (!_card1PickedUp)
			{
				this.FirstCardPickedUp?.Invoke();

				if (!_fleshZombieCutscenePlayed)
				{
					StartCoroutine(PlayFleshZombieCutscene());
					_fleshZombieCutscenePlayed = true;
				}
				_card1PickedUp = true;
			}
		}
		else if (card.cardId == "Bomb")
		{
			if (!_bombPickedUp)
			{
				this.BombPickedUp?.Invoke();
				_bombPickedUp = true;
			}
		}
		else if (card.cardId == "FinalCard")
		{
			if (!_finalCardPickedUp)
			{

				this.LastCardPickedUp?.Invoke();

				_finalCardPickedUp = true;
			}
		}
		else if (card.cardId == "TutorialAccessCard" && !_tutorialCardPickedUp)
		{
			this.TutorialCardPickedUp?.Invoke();
			_tutorialCardPickedUp = true;
		}
	}

	/// <summary>
	/// Reads "game_players", treating a missing key as 2, so only a stored 1 means single-player.
	/// </summary>
	public static bool IsSinglePlayer()
	{
		return PlayerPrefs.GetInt("game_players", 2) == 1;
	}

	/// <summary>
	/// Number of players currently in play; Start, onPlayerDeath (alive count), the respawn paths
	/// and SpawnSecondPlayer keep it updated, and SpawnSecondPlayer reads it to block a second join
	/// or a leave with only one player.
	/// </summary>
	private int _playersInGame = 2;
	public int PlayersInGame
	{
		get { return _playersInGame; }
	}

	/// <summary>
	/// The position comes from _lastCheckpoint raised by 4 on y; BadEndQuick calls this overload
	/// only when that field is set. Example: a checkpoint at (10, 0, 5) puts Rhino at (10, 4, 5)
	/// and metalRhino within 0.3 of that in x and z, so the two don't share one spot.
	/// </summary>
	public void RespawnPlayers(CheckpointCtrl checkpoint)
	{
		var rhinoPos = _lastCheckpoint.transform.position;
		rhinoPos.y += 4;
		rhino.transform.position = rhinoPos;
		rhino.life = rhino.maxLife;
		rhino.dead = false;
		rhino.FsmCtrl.CurrFsm = rhino.actionsFsm;
		rhino.actionsFsm.Fsm.Event("RESET");
		rhino.facingRight = true;
		rhino.knockedOut = false;
		rhino.RefreshDetectability();

		if (!IsSinglePlayer())
		{
			var metalRhinoPos = rhinoPos;
			metalRhinoPos.x += UnityEngine.Random.Range(-0.3f, 0.3f);
			metalRhinoPos.z += UnityEngine.Random.Range(-0.3f, 0.3f);
			metalRhino.transform.position = metalRhinoPos;
			metalRhino.life = metalRhino.maxLife;
			metalRhino.dead = false;
			metalRhino.FsmCtrl.CurrFsm = metalRhino.actionsFsm;
			metalRhino.actionsFsm.Fsm.Event("RESET");
			metalRhino.facingRight = true;
			metalRhino.knockedOut = false;
			metalRhino.RefreshDetectability();
		}

		// Living enemies get their life back, except Boar and Ram, and their AI restarted.
		ResetLivingEnemiesAI();

		// Replacing the target list with a new empty one drops earlier targets before the
		// respawned players are followed again.
		_cameraCtrl.targetPlayers = new List<PlayerController>();
		_cameraCtrl.FollowPlayer(rhino);
		_playersInGame = IsSinglePlayer() ? 1 : 2;

		if (!IsSinglePlayer())
		{
			_cameraCtrl.FollowPlayer(metalRhino);
		}
	}

	public void RespawnPlayers()
	{
		StartCoroutine(StartRespawnPlayersCoroutine());
	}

	/// <summary>
	/// Move players back to spawn points
	/// </summary>
	IEnumerator StartRespawnPlayersCoroutine()
	{
		Transform spawnPointRhino = null;
		Transform spawnPointMetalRhino = null;

		if (DeathSituation == DeathSituation.Boar)
		{
			spawnPointRhino = rhinoBoarCutsceneSpawn;
			spawnPointMetalRhino = metalRhinoBoarCutsceneSpawn;
			boarPlayerInstance.actionsFsm.Fsm.Event("RESET");
			var fsmCtrl = boarPlayerInstance.GetComponentInChildren<FsmCtrl>();
			fsmCtrl.IsKinematic = true;
			fsmCtrl.IsKinematic = false;			
		}
		else if (DeathSituation == DeathSituation.Ram)
		{
			spawnPointRhino = rhinoRamCutsceneSpawn;
			spawnPointMetalRhino = metalRhinoRamCutsceneSpawn;
			ramPlayerInstance.actionsFsm.Fsm.Event("RESET");
			var fsmCtrl = ramPlayerInstance.GetComponentInChildren<FsmCtrl>();
			fsmCtrl.IsKinematic = true;
			fsmCtrl.IsKinematic = false;
		}

		if (spawnPointRhino == null && spawnPointMetalRhino == null)
		{		
			SceneManager.transitionTo(Scenes.UI_Menu);
			yield break;
		}

		rhino.transform.position = spawnPointRhino.position;

		if (!IsSinglePlayer())
		{
			metalRhino.transform.position = spawnPointMetalRhino.position;
		}

		rhino.life = rhino.maxLife;
		rhino.dead = false;

		if (!IsSinglePlayer())
		{
			metalRhino.life = metalRhino.maxLife;
			metalRhino.dead = false;
		}

		rhino.reactionsFsm.Fsm.Event("RESET");
		rhino.actionsFsm.Fsm.Event("RESET");
		if (!IsSinglePlayer())
		{
			metalRhino.reactionsFsm.Fsm.Event("RESET");
			metalRhino.actionsFsm.Fsm.Event("RESET");
		}

		var cameraController = Camera.main.GetComponentInParent<CameraController>();
		cameraController.FollowPlayer(rhino);
		_playersInGame = IsSinglePlayer() ? 1 : 2;

		if (!IsSinglePlayer())
		{
			cameraController.FollowPlayer(metalRhino);
		}

		yield return Fader.FadeToColor(false, true);

		_endLevelMenuCtrl.Show(false);

		yield return Fader.FadeToTransparent(CUTSCENES_FADE_TIME, false, 0, true);

		pauseMenuManager.enableInput = true;
	}

	private void onSceneLoaded(SceneEventArgs args)
	{
		if (debug) {
			Debug.Log(LogTag + "Game loaded!");
		}

		// The coroutine handle is kept so onSceneUnload can stop it.
		if (doIntro) {
			_introHandler = StartCoroutine(intro());
		}
	}

	private void onSceneUnload(SceneEventArgs args)
	{
		// Stops a running intro so it no longer sets player velocities during unload.
		if (_introHandler != null) {
			StopCoroutine(_introHandler);
		}
	}

	private void onSceneUnloaded(SceneEventArgs args)
	{
	}

	private void OnSceneLoadedAsync(SceneEventArgs args)
	{
		if (debug) {
			Debug.LogFormat("{0}{1} has been loaded, now unloading and transitioning", LogTag, args.toScene);
		}

		// As soon as the async load finishes, the manager unloads and moves to the new scene.
		SceneManager.AsyncUnloadAndTransition();
	}

	private void onPlayerDeath(PlayerController obj)
	{
		// Counts active players with life above zero; an inactive metalRhino is not counted.
		var alivePlayers = players.Where(player => player.life > 0).ToList();

		_playersInGame = alivePlayers.Count;

		if (!alivePlayers.Any())
		{
			// The flags mark which fight was in progress. Boar: its cutscene played but not its
			// death. Ram: boar cutscene, boar death and ram cutscene played, ram death not.
			// Anything else is Normal. Both need _boarDeathCutscenePlayed in opposite states, so
			// at most one is true.
			bool isBoarDeath = _boarCutscenePlayed && !_boarDeathCutscenePlayed;
			bool isRamDeath = _boarCutscenePlayed && _boarDeathCutscenePlayed && _ramCutscenePlayed && !_ramDeathCutscenePlayed;

			if (isRamDeath)
			{
				DeathSituation = DeathSituation.Ram;
			}
			else if (isBoarDeath)
			{
				DeathSituation = DeathSituation.Boar;
			}
			else
			{
				DeathSituation =  DeathSituation.Normal;
			}		

			StartCoroutine(BadEndQuick());		
		}
	}

	private void ShowBlackBars()
	{
		BlackBarsCtrl.Show();
	}

	private void HideBlackBars()
	{
		BlackBarsCtrl.Hide();
	}

	/// <summary>
	/// AI is on when FsmCtrl.IsKinematic is false. Null entries and enemies without an FsmCtrl are
	/// skipped and only logged in debug mode; Unity's null check also catches enemies destroyed
	/// since the array was taken.
	/// </summary>
	private void EnableEnemiesAi(PlayerController[] enemies, bool enable)
	{
		foreach (var enemy in enemies)
		{
			if (enemy == null)
			{
				if (debug)
				{
					Debug.Log(LogTag + "enemy is null");
				}
				continue;
			}

			var fsmCtrl = enemy.GetComponentInChildren<FsmCtrl>();

			if (fsmCtrl == null)
			{
				if (debug)
				{
					Debug.LogError(LogTag + "cannot disable AI, fsmCtrl is null on " + enemy.name);
				}
				continue;
			}

			fsmCtrl.IsKinematic = !enable;
		}
	}

	private void EnablePlayerAi(PlayerController player, bool enable)
	{
		if (player == null)
		{
			if (debug)
			{
				Debug.Log(LogTag + "enemy is null");
			}
			return;
		}

		var fsmCtrl = player.GetComponentInChildren<FsmCtrl>();

		if (fsmCtrl == null)
		{
			if (debug)
			{
				Debug.LogError(LogTag + "StoryManager - cannot disable AI, fsmCtrl is null on " + player.name);
			}
			return;
		}

		fsmCtrl.IsKinematic = !enable;
	}


	/// <summary>
	/// Only active players are affected, because the loop goes through the players property.
	/// </summary>
	private void EnablePlayersInput(bool enable)
	{
		foreach (var player in players)
		{
			player.inputCtrl.enabled = enable;
		}
	}

	private void ResetPlayersFSM()
	{
		foreach (var player in players)
		{
			// Switches the current FSM back to the actions FSM before sending RESET to it.
			player.FsmCtrl.CurrFsm = player.actionsFsm;
			player.actionsFsm.Fsm.Event("RESET");
		}
	}

	private void ResetEnemiesFSM(PlayerController[] enemies)
	{
		foreach (var enemy in enemies)
		{
			enemy.FsmCtrl.CurrFsm = enemy.actionsFsm;
			enemy.actionsFsm.Fsm.Event("RESET");
		}
	}

	private void ActivateBarrels(bool active, BarrelProperties[] barrels)
	{
		foreach (var barrel in barrels)
		{
			// Skips barrels destroyed since the array was captured.
			if (barrel == null)
			{
				continue;
			}

			barrel.gameObject.SetActive(active);
		}
	}

	private void ActivateHitController(PlayerController player, bool active)
	{
		if (player == null)
		{
			return;
		}
		// Only the first HitController in the player's children is toggled; a null player is
		// ignored.
		var hitController = player.GetComponentInChildren<HitController>();

		hitController.enabled = active;
	}

	private void SetPlayerVisible(PlayerController player, bool visible)
	{
		if (player == null)
		{
			return;
		}

		// Only renderers are toggled; the player stays active and keeps its physics and scripts.
		var renderers = player.GetComponentsInChildren<Renderer>();

		foreach (var r in renderers)
		{
			r.enabled = visible;
		}
	}

	private void SetGameObjectVisible(GameObject go, bool visible)
	{
		if (go == null)
		{
			return;
		}

		var renderers = go.GetComponentsInChildren<Renderer>();

		foreach (var r in renderers)
		{
			r.enabled = visible;
		}
	}

	/// <summary>
	/// Players flagged dead are not moved, but with resetFsm both of their FSMs are reset anyway.
	/// metalRhino is handled only in two-player mode, and moved players have their velocity zeroed.
	/// </summary>
	public void MovePlayers(Transform rhinoTarget, Transform metalRhinoTarget, bool resetFsm = false)
	{
		if (!rhino.dead)
		{
			rhino.transform.position = rhinoTarget.position;
			rhino.rigidbody.velocity = Vector3.zero;
		}

		if (resetFsm)
		{
			rhino.actionsFsm.Fsm.Event("RESET");
			rhino.reactionsFsm.Fsm.Event("RESET");
		}

		if (!IsSinglePlayer())
		{
			if (!metalRhino.dead)
			{
				metalRhino.transform.position = metalRhinoTarget.position;
				metalRhino.rigidbody.velocity = Vector3.zero;
			}

			if (resetFsm)
			{
				metalRhino.actionsFsm.Fsm.Event("RESET");
				metalRhino.reactionsFsm.Fsm.Event("RESET");
			}
		}
	}

	private void MoveItem(CollectableItem item, Transform target)
	{
		item.transform.position = target.position;
	}

	/// <summary>
	/// Changes the skeleton data on rhinoCutscene's SkeletonRenderer; SetCutsceneSkin then applies
	/// the matching skin by name.
	/// </summary>
	private void SetCutsceneSkeletonData(SkeletonDataAsset skeletonData)
	{
		var cutsceneSkelRenderer = rhinoCutscene.GetComponentInChildren<SkeletonRenderer>();
		cutsceneSkelRenderer.skeletonDataAsset = skeletonData;
	}

	private void SetCutsceneSkin(string skin)
	{
		var cutsceneSkelRenderer = rhinoCutscene.GetComponentInChildren<SkeletonRenderer>();
		cutsceneSkelRenderer.skeleton.SetSkin(skin);
	}

	private void SetMainAudioClip(AudioClip clip)
	{
		mainAudioBackground.clip = clip;
	}

	/// <summary>
	/// spawn false removes metalRhino and spawn true adds it, and both first require
	/// _canSpawnSecondPlayer. Removal needs two players in play: it ends the split-personality
	/// state, kills and deactivates metalRhino, and sets one player. Adding needs only one player
	/// in play: metalRhino gets full life and reactivates 1.3 units along z from Rhino, on Player2
	/// input or on Player1 with sameInputSource.
	/// </summary>
	public void SpawnSecondPlayer(bool spawn = true, bool sameInputSource = false)
    {
		if (!_canSpawnSecondPlayer)
        {
			return;
        }

		if (!spawn)
		{
			if (PlayersInGame < 2)
			{
				return;
			}

			metalRhino.actionsFsm.Fsm.Event("G_SPLIT_PERSONALITY_END");
			metalRhino.Die();
			metalRhino.gameObject.SetActive(false);
			playerTwoUI.gameObject.SetActive(false);
			PlayerPrefs.SetInt("game_players", 1);
			_playersInGame = 1;
			pressStartToJoinText.SetActive(true);
			return;
		}

		if (PlayersInGame > 1)
        {
			return;
        }

		metalRhino.life = metalRhino.maxLife;
		metalRhino.gameObject.SetActive(true);
		// Removing the handler before adding it keeps metalRhino from holding onDeath twice after
		// repeated joins.
		metalRhino.Death -= onPlayerDeath;
		metalRhino.Death += onPlayerDeath;
		metalRhino.transform.position = new Vector3(rhino.transform.position.x, rhino.transform.position.y, rhino.transform.position.z + 1.3f);
		playerTwoUI.gameObject.SetActive(true);
		var inputCtrl = metalRhino.GetComponentInChildren<InputController>();
		inputCtrl.inputSource = sameInputSource ? InputManager.InputSource.Player1 : InputManager.InputSource.Player2;
		PlayerPrefs.SetInt("game_players", 2);
		_playersInGame = 2;
		pressStartToJoinText.SetActive(false);

		// A join on player one's input source is temporary and is undone after 5 seconds.
		if (sameInputSource)
		{
			StartCoroutine(WaitToRemoveSecondPlayer(5f));
		}
	}

	/// <summary>
	/// Waits time seconds, then calls SpawnSecondPlayer(false), which still does nothing unless two
	/// players are in play.
	/// </summary>
	private IEnumerator WaitToRemoveSecondPlayer(float time)
	{
		yield return new WaitForSeconds(time);
		SpawnSecondPlayer(false);
	}
}
