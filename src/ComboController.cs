using System;
using Action = System.Action;
using System.Collections;
using System.Collections.Generic;
using ZalveLor;
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Passed with combo events; hitCounter is the running hit count, and offender is null when a combo
/// ends.
/// </summary>
public class ComboStepEventArgs : EventArgs
{
	public PlayerController offender;
	public int hitCounter;
}

/// <summary>
/// Controls player's combos, matches and status
/// </summary>
public class ComboController : MonoBehaviour
{
	#region Public variables

	[Header("Data")]
	public int movesStored = 50;
	public float timeBeforeReset = 1;
	public float maxRage = 30;
	public float delayBeforeRageDecrease = 2f;
	public float rageDecreasePerFrame = 0.1f;
	public float rageIncreasePerFrame = 0.1f;
	public float rageDecreaseIncrement = 0.001f;
	public int registrationFrequency = 3;
	public PostProcessingProfile rageProfile;
	public PlayerVersion rageModeVersion;
	public PlayerVersion angryVersion;
	private RageModeMessageCtrl _rageCutscene;
	private bool _isOverrideMode;

	//Timing
	public float timeCounter;

	//Rage mode
	public bool enableRageMode;
	[Range(0, 1)]
	public float barRagePercentage;
	public bool resetRageBarOnHit;
	public bool debug;

	//Data
	[HideInInspector]
	public float rageLevel;

	[HideInInspector]
	public List<ComboMove> comboMoves;

	#endregion

	#region Private variables

	/// <summary>
	/// Width of the band under maxRage that counts as the rage range; with maxRage 30 and
	/// barRagePercentage 0.5 it is 15, so the range is 15 to 30.
	/// </summary>
	private float _barRageRange;
	private bool _reachedMax;
	private bool _isInRageRange;
	private int _moveCounter;
	private PlayerController _pc;
	private bool _raging;
	private bool _rageEnabled;
	private bool _rageDisabled;
	private HitCollider[] _hitListeners;
	private int _bestHitCombo;
	private bool _lockRageQuantity;
	private Coroutine _tempRageRemover;
	private float _tempDecreasePerFrame;
	private bool _isInLockMode;
	private bool _isInLockMode1;
	private Coroutine _rageQuantityLocker;
	/// <summary>
	/// Resting level the bar drifts toward when idle; it equals maxRage * barRagePercentage, set in
	/// OnEnable.
	/// </summary>
	private float _minRage;
	private CutscenesManager _cm;
	private AdrenalineCtrl _ac;
	private RageModeTutorialMessageCtrl _rageMessage;
	private PostProcessingManager _ppManager;

	#endregion

	#region Constants

	public static readonly string LOG = "[ComboController] - ";
	/// <summary>
	/// Half-width of the dead zone round _minRage where the bar snaps to the minimum instead of
	/// drifting.
	/// </summary>
	private const float MinRageNeighbourhood = 1;

	#endregion

	#region Events

	public event Action<ComboStepEventArgs> ComboStep;
	public event Action RageModeEnabled;
	public event Action RageModeDisabled;
	public event EventHandler<ComboStepEventArgs> ComboEnded;
	public event EventHandler<ComboStepEventArgs> ComboHit;
	public event EventHandler RageIncreased;
	public event EventHandler RageDecreased;
	public event EventHandler LockModeEnabled;
	public event EventHandler LockModeDisabled;

	public bool IsInLockMode
	{
		get { return _isInLockMode; }
		// Entering lock mode fills the bar to maxRage; the event fires before the flag changes, so
		// handlers still read the old IsInLockMode.
		set
		{
			if (value)
			{
				if (LockModeEnabled != null)
					LockModeEnabled(this, EventArgs.Empty);

				rageLevel = maxRage;
			}
			else
			{
				if (LockModeDisabled != null)
					LockModeDisabled(this, EventArgs.Empty);
			}

			_isInLockMode = value;
		}
	}

	#endregion

	#region MonoBehaviour methods

	void OnEnable()
	{
		_cm = FindObjectOfType<CutscenesManager>();
		_pc = GetComponentInParent<PlayerController>();
		_ac = FindObjectOfType<AdrenalineCtrl>();
		_rageMessage = FindObjectOfType<RageModeTutorialMessageCtrl>();
		_ppManager = FindObjectOfType<PostProcessingManager>();
		_rageCutscene = FindObjectOfType<RageModeMessageCtrl>();

		if (_pc == null)
		{
			Debug.Log("Player controller is null");
			return;
		}

		//Listen to hit events
		_hitListeners = _pc.GetComponentsInChildren<HitCollider>();

		foreach (HitCollider hc in _hitListeners)
			hc.AfterHitReceived += OnAfterHitReceived;

		if (_cm != null)
			_cm.CutsceneStarted += OnCutsceneStarted;

		// Computed here rather than in Start because ResetRageLevel and UpdateBar rely on it as
		// soon as the component is enabled.
		_minRage = maxRage * barRagePercentage;
	}

	void OnDisable()
	{
		// Assumes OnEnable reached the lookup; if no PlayerController was found, _hitListeners is
		// null and this loop throws.
		foreach (HitCollider hc in _hitListeners)
			hc.AfterHitReceived -= OnAfterHitReceived;

		if (_cm != null)
			_cm.CutsceneStarted -= OnCutsceneStarted;
	}

	void OnAfterHitReceived(object sender, HitDetectedEventArgs e)
	{
		if (resetRageBarOnHit)
			rageLevel = 0;
	}

	/// <summary>
	/// A cutscene ends the combo and leaves lock mode; _ac must exist in the scene, since it is not
	/// null-checked.
	/// </summary>
	void OnCutsceneStarted(object sender, CutsceneChangedEventArgs e)
	{
		EndCombo();
		DisableLockMode();
		_ac.DisableLockMode();
	}

	void Start()
	{
		InitValues();
	}

	/// <summary>
	/// Order matters: the timer may end the combo before the bar moves, and the checkers must set
	/// the range flags before UpdateEvents reads them.
	/// </summary>
	void Update()
	{
		if (!enableRageMode)
			return;

		UpdateTimer();
		UpdateBar();
		UpdateRageCheckers();
		UpdateEvents();
	}

	#endregion

	/// <summary>
	/// For internal use only (determines the events)
	/// </summary>
	public bool Raging
	{
		get
		{
			return _raging;
		}

		// Raises enable or disable only on a real change; UpdateRageCheckers writes _raging
		// directly, so it bypasses these events.
		private set
		{
			bool prev = _raging;
			bool actual = _raging = value;

			//Recently entered rage mode
			if (!prev && actual)
			{
				//Delegate to call when entered mode
				if (RageModeEnabled != null)
					RageModeEnabled();
			}
			else if (prev && !actual)
			{
				//Delegate to call when exited mode
				if (RageModeDisabled != null)
					RageModeDisabled();
			}
		}
	}

	#region Handy functions

	/// <summary>
	/// Encodes a new move and adds it to the moves list
	/// </summary>
	/// <param name="step">A new death/kill/whatever step</param>
	public void AddMove(ComboMove step, PlayerController offender)
	{
		// The list is trimmed after adding, so it holds at most movesStored - 1 entries; with 50
		// stored, 49 remain.
		comboMoves.Add(step);

		if (comboMoves.Count >= movesStored)
			comboMoves.RemoveAt(0);

		// Every move restarts the timeout, so a combo lasts while hits come no more than
		// timeBeforeReset seconds apart.
		timeCounter = 0;

		if (enableRageMode)
		{
			// Points are added only while under maxRage, so a single reward can push past the cap;
			// UpdateBar clamps it on the next frame unless the bar is held.
			if (rageLevel < maxRage)
				AddRagePoints(step.Reward);
			else
				rageLevel = maxRage;
		}

		CheckMoveCounter(offender);
	}

	void CheckMoveCounter(PlayerController offender)
	{
		_moveCounter++;

		if (ComboHit != null)
			ComboHit(this, new ComboStepEventArgs() { offender = offender, hitCounter = _moveCounter });

		// Pop-ups fire on every registrationFrequency-th hit; with 3 that means hits 3, 6, 9. Zero
		// or less turns them off.
		if (registrationFrequency > 0 && _moveCounter % registrationFrequency == 0)
		{
			if (ComboStep != null)
				ComboStep(new ComboStepEventArgs () { offender = offender, hitCounter = _moveCounter });
		}
	}

	/// <summary>
	/// Resets all moves the controller has stored
	/// </summary>
	public void ResetMoves()
	{
		comboMoves.Clear();
	}

	/// <summary>
	/// Resets the combo counter
	/// </summary>
	public void ResetCounter()
	{
		_moveCounter = 0;
	}

	public void ResetRageLevel()
	{
		rageLevel = _minRage;
	}

	/// <summary>
	/// Gives you last move
	/// </summary>
	/// <returns>Last move performed</returns>
	public ComboMove LastMove()
	{
		// Throws if no moves are stored.
		return comboMoves[comboMoves.Count - 1];
	}

	public void EnableLockMode()
	{
		if (_isOverrideMode)
			return;

		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		// The tutorial message appears only the first time rage mode is entered, as kept by the
		// saved flag.
		bool check = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Rage_Mode_Entered_Once, false);

		if (_rageMessage != null && !check)
		{
			_rageMessage.Show();
			SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Rage_Mode_Entered_Once, true);
		}

		if (_rageCutscene)
		{
			_rageCutscene.cutscene.Play();
		}

		_pc.SetPlayerVersion(rageModeVersion); 
		IsInLockMode = true;
		rageLevel = maxRage;
	}

	public void DisableLockMode()
	{
		if (_isOverrideMode)
			return;
		
		//Set new player version
		_pc.SetPlayerVersion(angryVersion);
		
		IsInLockMode = false;
		rageLevel = maxRage;
	}

	public void EnableLockModeOverride()
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		_isOverrideMode = true;
		IsInLockMode = true;
		rageLevel = maxRage;
	}

	public void DisableLockModeOverride()
	{
		// Leaves override mode, so the plain Enable and Disable calls work again.
		_isOverrideMode = false;
		IsInLockMode = false;
		rageLevel = maxRage;
	}

	public void AddTemporaryRagePoints(float amt, float tempDuration)
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		if (_isInLockMode) return;

		// Not clamped here; the coroutine below takes the same amount back after tempDuration
		// seconds, clamped to 0..maxRage.
		rageLevel += amt;

		// A new temporary boost cancels the pending one, so its points are never taken back; the
		// saved decrease rate is restored first so it isn't lost.
		if (_tempRageRemover != null)
		{
			rageDecreasePerFrame = _tempDecreasePerFrame;
			StopCoroutine(_tempRageRemover);
			_tempRageRemover = null;
		}

		_tempRageRemover = StartCoroutine(CountBeforeRemovingTemporaryPoints(amt, tempDuration));

		if (RageIncreased != null)
			RageIncreased(this, EventArgs.Empty);
	}

	IEnumerator CountBeforeRemovingTemporaryPoints(float amt, float delay)
	{
		// Natural decay is paused during the boost; the old rate is kept so it can be restored
		// when the boost ends or is replaced.
		_tempDecreasePerFrame = rageDecreasePerFrame;
		rageDecreasePerFrame = 0;

		yield return new WaitForSeconds(delay);

		rageLevel = Mathf.Clamp(rageLevel - amt, 0, maxRage);

		rageDecreasePerFrame = _tempDecreasePerFrame;

		_tempRageRemover = null;
	}

	public void AddRagePoints(float amt)
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		// Holds the bar still for delayBeforeRageDecrease seconds after each gain; a new gain
		// restarts that wait.
		_lockRageQuantity = true;

		rageLevel += amt;

		if (_rageQuantityLocker != null)
		{
			StopCoroutine(_rageQuantityLocker);
			_rageQuantityLocker = null;
		}

		_rageQuantityLocker = StartCoroutine(WaitBeforeFastRageDecrease());

		if (RageIncreased != null)
			RageIncreased(this, EventArgs.Empty);
	}

	IEnumerator WaitBeforeFastRageDecrease()
	{
		yield return new WaitForSeconds(delayBeforeRageDecrease);

		_lockRageQuantity = false;
		_rageQuantityLocker = null;
	}

	public void RemoveRagePoints(float amt)
	{
		if (_isInLockMode) return;

		rageLevel -= amt;

		if (RageDecreased != null)
			RageDecreased(this, EventArgs.Empty);
	}

	#endregion

	#region Private methods

	//Updates the rage level
	void UpdateBar()
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		if (_isInLockMode) return;

		//Prevents the quantity being dropped
		if (_lockRageQuantity) return;

		//If the rage level is lower than the minimum allowed, we allow the rage level to
		//increase in values of +-1 so no matter the decrease and how closer it is to the
		//minimum range, we allow the rage to stay in the minimum range without constant 
		//decreasing and increasing rage values
		//Note: "_minRage - 1" does not guarantee that the neighbourhood is "-1 in case of "_minRage
		//being 0

		if (rageLevel >= _minRage + MinRageNeighbourhood)
		{
			rageLevel -= rageLevel <= _minRage ? 0 : rageDecreasePerFrame * Time.deltaTime;
		}
		else if (rageLevel <= _minRage - MinRageNeighbourhood)
		{
			rageLevel += rageLevel >= _minRage ? 0 : rageIncreasePerFrame * Time.deltaTime;
		}
		else
		{
			rageLevel = _minRage;
		}

		if (rageLevel >= maxRage)
			rageLevel = maxRage;
	}

	void UpdateTimer()
	{
		timeCounter += Time.deltaTime;

		// On timeout the best count is saved under the player object's name; it is only compared
		// with the in-memory best, which starts at 0 each session.
		if (timeCounter > timeBeforeReset)
		{
			EndCombo();

			bool newBestHits = _moveCounter > _bestHitCombo;

			if (newBestHits)
			{
				_bestHitCombo = _moveCounter;
				PlayerPrefs.SetInt(_pc.name + "_score", _bestHitCombo);
			}

			_moveCounter = 0;
			timeCounter = 0;
		}
	}

	public void EndCombo()
	{
		if (ComboEnded != null)
			ComboEnded(this, new ComboStepEventArgs() { hitCounter = _moveCounter, offender = null });
	}

	void InitValues()
	{
		comboMoves = new List<ComboMove>();

		_barRageRange = maxRage * barRagePercentage;
	}

	void UpdateRageCheckers()
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		// Hysteresis: rage mode needs the bar to touch maxRage, and it stays on until the bar
		// falls below the range floor, not merely below max.
		if (rageLevel >= maxRage - _barRageRange)
			_isInRageRange = true;

		if (rageLevel >= maxRage)
			_reachedMax = true;

		if (rageLevel < maxRage - _barRageRange)
		{
			_isInRageRange = false;
			_reachedMax = false;
		}

		_raging = _isInRageRange && _reachedMax;
	}

	bool IsInRageMode()
	{
		return _isInRageRange && _reachedMax;
	}

	void UpdateEvents()
	{
		//Si no hay habilitados todos los MS no se entra en Rage Mode
		if (!_pc.SpecialMovesCtrl.AllSpecialMovesUnlocked)
			return;

		if (IsInRageMode())
		{

			// Events fire only on transitions, tracked by _rageEnabled apart from _raging.
			if (_rageEnabled)
				return;

			_rageEnabled = true;

			//Delegate to call when entered mode
			if (RageModeEnabled != null)
				RageModeEnabled();
			
		}
		else
		{
			if (!_rageEnabled)
				return;

			_rageEnabled = false;

			//Delegate to call when exited mode
			if (RageModeDisabled != null)
				RageModeDisabled();
		}
	}

	#endregion

	#region Private classes

	/// <summary>
	/// Simple structure to store a move (easy expansion)
	/// </summary>
	public class ComboMove
	{
		/// <summary>
		/// /Constructor
		/// </summary>
		/// <param name="type">Type.</param>
		public ComboMove(ComboMoveType type)
		{
			// The reward is read from the type once here; later changes to the type don't update
			// it.
			MoveType = type;
			Reward = GetReward();
		}

		/// <summary>
		/// /The type of combo move it is to keep track
		/// </summary>
		/// <value>The type.</value>
		public ComboMoveType MoveType { get; set; }

		/// <summary>
		/// /Rage rewards the player gets from the move
		/// </summary>
		/// <value>The reward.</value>
		public float Reward { get; set; }

		/// <summary>
		/// /Combo reward will only be used at the end of the combo!
		/// </summary>
		/// <value>The float reward.</value>
		public float FloatReward { get; set; }

		/// <summary>
		/// /Gets the reward according to the move type
		/// </summary>
		/// <returns>The reward.</returns>
		private float GetReward()
		{
			return MoveType.reward;
		}
	}

	#endregion
}
