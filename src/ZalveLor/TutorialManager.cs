using System;
using System.Collections;
using System.Linq;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class TutorialManager : BaseBehaviour
    {
        // Nested type

        private delegate bool Move();

        // Public attributes

        public SlowMotionData slowMotionData;
        public StoryManager storyManager;

        [Header("Steps")]
        public TutorialStep roll;
        public Rigidbody[] rollWallPieces;
        public Animator rollWallAnimator;
        public TutorialStep techBlock;
        public TutorialStep techWalk;
        public TutorialStep slide;
        public TutorialStep uppercut;
        public TutorialStep machinegun;
        public TutorialStep parry;
        public TutorialStep evasion;
        public TutorialStep firstGrab;
        public TutorialStep backThrow;
        public TutorialStep secondGrab;
        public TutorialStep jumpOver;
        public TutorialStep frontThrow;
        public TutorialStep airGrab;
        public TutorialStep clubsmash;

		public bool CanGetInput { get; private set; }

        // Static attributes

        public static TutorialManager Instance { get; private set; }

        // Public events

        public event EventHandler<TutorialEventArgs> TutorialEnded;
        public event EventHandler<TutorialEventArgs> StepInit;
        public event EventHandler<TutorialEventArgs> StepBegun;
        public event EventHandler<TutorialEventArgs> StepEnded;
        public event EventHandler<TutorialEventArgs> StepInputReceived;

        // Private attributes

        private int _currentStep;
        private Move _currentMove;
        private StepMoveName _currentName;
        private PlayerSensorEventArgs _currentEventArgs;
        private bool _ended;
        private TutorialStep[] _steps;
        private PlayerController _player;
        private bool _tutorialEnded;
        private bool _awoken;

        // Unity callback methods

        void Awake()
        {
            // Initialize steps array
            _steps = new TutorialStep[] { roll, techBlock, techWalk, slide, uppercut, machinegun, parry, evasion, firstGrab, backThrow, secondGrab, jumpOver, frontThrow, airGrab, clubsmash };

            // Disable the hit colliders of all the enemies that will be hit after the tutorial starts
            techBlock.enemy.EnableHitColliders(false);
            parry.enemy.EnableHitColliders(false);
            firstGrab.enemy.EnableHitColliders(false);
            secondGrab.enemy.EnableHitColliders(false);
            jumpOver.enemy.EnableHitColliders(false);
            frontThrow.enemy.EnableHitColliders(false);
            airGrab.enemy.EnableHitColliders(false);
            clubsmash.enemy.EnableHitColliders(false);

            // When the game is restarted, Instance is not always set to null.
            if (_awoken)
                return;
            _awoken = true;

            // Sets Instance to the newly created object
            Instance = this;
        }

        void OnEnable()
        {
            storyManager.TutorialCardPickedUp += OnTutorialCardPickedUp;

            // Add a listener to the trigger's PlayerFound event
            roll.sensor.PlayerFound += OnRollPlayerFound;
            parry.sensor.PlayerFound += OnParryPlayerFound;
            evasion.sensor.PlayerFound += OnEvasionPlayerFound;
            techBlock.sensor.PlayerFound += OnTechBlockPlayerFound;
            techWalk.sensor.PlayerFound += OnTechWalkPlayerFound;
            slide.sensor.PlayerFound += OnSlidePlayerFound;
            uppercut.sensor.PlayerFound += OnUppercutPlayerFound;
            machinegun.sensor.PlayerFound += OnMachinegunPlayerFound;
            firstGrab.sensor.PlayerFound += OnFirstGrabPlayerFound;
            secondGrab.sensor.PlayerFound += OnSecondGrabPlayerFound;
            airGrab.sensor.PlayerFound += OnAirGrabPlayerFound;
        }

        void OnDisable()
        {
            storyManager.TutorialCardPickedUp -= OnTutorialCardPickedUp;

            // Remove a listener from the trigger's PlayerFound event
            roll.sensor.PlayerFound -= OnRollPlayerFound;
            parry.sensor.PlayerFound -= OnParryPlayerFound;
            evasion.sensor.PlayerFound -= OnEvasionPlayerFound;
            techBlock.sensor.PlayerFound -= OnTechBlockPlayerFound;
            techWalk.sensor.PlayerFound -= OnTechWalkPlayerFound;
            slide.sensor.PlayerFound -= OnSlidePlayerFound;
            uppercut.sensor.PlayerFound -= OnUppercutPlayerFound;
            machinegun.sensor.PlayerFound -= OnMachinegunPlayerFound;
            firstGrab.sensor.PlayerFound -= OnFirstGrabPlayerFound;
            secondGrab.sensor.PlayerFound -= OnSecondGrabPlayerFound;
            airGrab.sensor.PlayerFound -= OnAirGrabPlayerFound;
        }

        void OnTutorialCardPickedUp()
        {
            // Raise the TutorialEnded event
            if (_tutorialEnded == false && TutorialEnded != null)
            {
                TutorialEnded(this, new TutorialEventArgs { player = _currentEventArgs.player, step = _steps.Last() });
            }
        }

        // Event methods

        void OnAirGrabPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.SheepNew || airGrab.done)
                return;
        }

        void OnSecondGrabPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || secondGrab.done)
                return;

            StartCoroutine(InvokeSecondGrabPlayerFound(e));
        }

        void OnFirstGrabPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || firstGrab.done)
                return;

            StartCoroutine(InvokeFirstGrabPlayerFound(e));
        }

        void OnMachinegunPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || machinegun.done)
                return;

            StartCoroutine(InvokeMachinegunPlayerFound(e));
        }

        void OnUppercutPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || uppercut.done)
                return;

            StartCoroutine(InvokeUppercutPlayerFound(e));
        }

        void OnSlidePlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || slide.done)
                return;

            StartCoroutine(InvokeSlidePlayerFound(e));
        }

        void OnTechWalkPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || techWalk.done)
                return;

            StartCoroutine(InvokeTechWalkPlayerFound(e));
        }

        void OnTechBlockPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || techBlock.done)
                return;

            StartCoroutine(InvokeTechBlockPlayerFound(e));
        }

        void OnRollPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || roll.done)
                return;
           
            StartCoroutine(InvokeRollPlayerFound(e));
        }

        void OnParryPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || parry.done)
                return;
      
            StartCoroutine(InvokeParryPlayerFound(e));
        }

        void OnEvasionPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Vikings || evasion.done)
                return;
        
            StartCoroutine(InvokeEvasionPlayerFound(e));
        }

        // Private methods for invoking

        IEnumerator InvokeRollPlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = roll });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, roll.sensor.transform.position);

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(roll.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            roll.done = true;
		    _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = roll });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.RollHorizontal) > 0.0f;

                if (true == cond && false == roll.moveDone)
                {
                    vic.setInput(InputManager.InputAction.RollHorizontal, 1);
                    roll.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = roll });
                    }

                    foreach (var r in rollWallPieces)
                    {
                        r.isKinematic = false;
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, roll.move, e);
        }

        IEnumerator InvokeParryPlayerFound(PlayerSensorEventArgs e)
        {
            parry.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = parry });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, parry.sensor.transform.position);

            // Activate the enemy
            var eTargetCtrl = parry.enemy.GetComponentInChildren<EvasionTargetController>();
            eTargetCtrl.CustomTarget = e.player;
            parry.enemy.actionsFsm.Fsm.Event("G_PUNCH");

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(parry.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            parry.done = true;
		    _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = parry, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Tech) > 0.0f;

                if (true == cond && false == parry.moveDone)
                {
                    #if DEBUG
                    if ((debug))
                        Debug.Log(LogTag + "Parry delegate returned true.");
                    #endif

                    vic.setInput(InputManager.InputAction.Tech, 1.0f);
                    parry.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = parry });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, parry.move, e);
        }

        IEnumerator InvokeEvasionPlayerFound(PlayerSensorEventArgs e)
        {
            
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = evasion });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, evasion.sensor.transform.position);

            // Activate the enemy
            var eTargetCtrl = evasion.enemy.GetComponentInChildren<EvasionTargetController>();
            eTargetCtrl.CustomTarget = e.player;
            evasion.enemy.actionsFsm.Fsm.Event("G_PUNCH");

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(evasion.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            evasion.done = true;
		    _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();
            e.player.inputCtrl.enabled = false;

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = evasion, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Tech) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveVertical) < 0.0f;

                if (true == cond && false == evasion.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Tech, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveVertical, -1.0f);
                    evasion.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = evasion });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, evasion.move, e);
        }

        IEnumerator InvokeTechBlockPlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = techBlock });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, techBlock.sensor.transform.position);

            techBlock.enemy.EnableHitColliders(true);
            var eTargetCtrl = techBlock.enemy.GetComponentInChildren<EvasionTargetController>();
            eTargetCtrl.CustomTarget = e.player;
            techBlock.enemy.actionsFsm.Fsm.Event("G_PUNCH");

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(techBlock.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            techBlock.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = techBlock, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Tech) > 0.0f;
               
                if (true == cond && false == techBlock.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Tech, 1.0f);
                    techBlock.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = techBlock });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, techBlock.move, e);
        }

        IEnumerator InvokeTechWalkPlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = techWalk });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, techWalk.sensor.transform.position);

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(techWalk.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            techWalk.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = techWalk, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Tech) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveHorizontal) > 0.0f;

                if (true == cond && false == techWalk.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Tech, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveHorizontal, 1.0f);
                    techWalk.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = techWalk });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, techWalk.move, e);
        }

        IEnumerator InvokeSlidePlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = slide });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, slide.sensor.transform.position);

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(slide.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            slide.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = slide, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Tech) > 0.0f && 
                    InputManager.GetInput(InputManager.InputAction.MoveVertical) < 0.0f &&
                    InputManager.GetInput(InputManager.InputAction.Jump) > 0.0f;
                
                if (true == cond && false == slide.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Tech, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveVertical, -1.0f);
                    vic.setInput(InputManager.InputAction.Jump, 1.0f);
                    slide.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = slide });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, slide.move, e);
        }

        IEnumerator InvokeUppercutPlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = uppercut });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(uppercut.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            uppercut.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = uppercut, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveVertical) > 0.0f;


                if (true == cond && false == uppercut.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveVertical, 1.0f);
                    uppercut.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = uppercut });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, uppercut.move, e);
        }

        IEnumerator InvokeMachinegunPlayerFound(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = machinegun });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(machinegun.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            machinegun.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = machinegun, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveVertical) < 0.0f;


                if (true == cond && false == machinegun.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveVertical, -1.0f);
                    e.player.actionsFsm.Fsm.Event("G_VERTICAL_PILEDRIVER");
                    machinegun.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = machinegun });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, machinegun.move, e);
        }

        IEnumerator InvokeFirstGrabPlayerFound(PlayerSensorEventArgs e)
        {
            firstGrab.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = firstGrab });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, firstGrab.sensor.transform.position);

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(firstGrab.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            firstGrab.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = firstGrab, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.Jump) > 0.0f;


                if (true == cond && false == firstGrab.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    vic.setInput(InputManager.InputAction.Jump, 1.0f);
                    e.player.actionsFsm.Fsm.Event("G_GRAB_TRY");
                    firstGrab.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = firstGrab });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, firstGrab.move, e);
        }

        IEnumerator InvokeBackThrow(PlayerSensorEventArgs e)
        {
            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = backThrow });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(backThrow.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            backThrow.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = backThrow, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveHorizontal) < 0.0f;


                if (true == cond && false == backThrow.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    vic.setInput(InputManager.InputAction.MoveHorizontal, -1.0f);
                    e.player.actionsFsm.Fsm.Event("G_BACKTHROW_TUTORIAL");
                    backThrow.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = backThrow });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, StepMoveName.GrabThrowBack, e);
        }

        IEnumerator InvokeSecondGrabPlayerFound(PlayerSensorEventArgs e)
        {
            secondGrab.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = secondGrab });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            SetCorrectPlayerPosition(e.player, secondGrab.sensor.transform.position);

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(secondGrab.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            secondGrab.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = secondGrab, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.Jump) > 0.0f;

                if (true == cond && false == secondGrab.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    vic.setInput(InputManager.InputAction.Jump, 1.0f);
                    e.player.actionsFsm.Fsm.Event("G_GRAB_TRY");
                    secondGrab.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = secondGrab });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, secondGrab.move, e);
        }

        IEnumerator InvokeJumpOver(PlayerSensorEventArgs e)
        {
            jumpOver.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = jumpOver });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(jumpOver.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            jumpOver.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = jumpOver, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Kick) > 0.0f;

                if (true == cond && false == jumpOver.moveDone)
                {
                    e.player.actionsFsm.Fsm.Event("G_JUMPOVER_TUTORIAL");
                    jumpOver.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = jumpOver });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, StepMoveName.JumpOver, e);
        }

        IEnumerator InvokeFrontThrow(PlayerSensorEventArgs e)
        {
            frontThrow.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = frontThrow });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(frontThrow.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            frontThrow.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = frontThrow, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.MoveHorizontal) > 0.0f;

                if (true == cond && false == frontThrow.moveDone)
                {
                    e.player.actionsFsm.Fsm.Event("G_FRONTTHROW_TUTORIAL");
                    frontThrow.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = frontThrow });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, StepMoveName.GrabThrowFront, e);
        }

        IEnumerator InvokeAirGrab(PlayerSensorEventArgs e)
        {
            airGrab.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = airGrab });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(airGrab.delay / 2);

            e.player.facingRight = true;

            yield return new WaitForSecondsRealtime(airGrab.delay / 2);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            airGrab.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = airGrab, player = e.player });
            }

            Move tempMove = () =>
            {
                if (CanGetInput == false)
                    return false;

                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f && InputManager.GetInput(InputManager.InputAction.Jump) > 0.0f;

                if (true == cond && false == airGrab.moveDone)
                {
                    e.player.actionsFsm.Fsm.Event("JUGGLE_GRAB");
                    airGrab.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = airGrab });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, StepMoveName.AirGrab, e);
        }

        IEnumerator InvokeClubsmash(PlayerSensorEventArgs e)
        {
            clubsmash.enemy.EnableHitColliders(true);

            // Raise the StepInit event
            if (StepInit != null)
            {
                StepInit(this, new TutorialEventArgs { player = e.player, step = clubsmash });
            }

            // Disable the player input controller
            e.player.inputCtrl.enabled = false;

            // Wait for the given delay
            yield return new WaitForSecondsRealtime(clubsmash.delay);

            // Enable slow motion
            SlowMotionManager.Instance.Enable(slowMotionData);
            clubsmash.done = true;
            _player = e.player;

            // Add a component to send input to the player
            var vic = e.player.gameObject.AddComponent<VirtualInputController>();

            // Raise the StepBegun event
            if (StepBegun != null)
            {
                StepBegun(this, new TutorialEventArgs { step = clubsmash, player = e.player });
            }

            Move tempMove = () =>
            {
                bool cond = InputManager.GetInput(InputManager.InputAction.Punch) > 0.0f;

                if (true == cond && false == clubsmash.moveDone)
                {
                    vic.setInput(InputManager.InputAction.Punch, 1.0f);
                    clubsmash.moveDone = true;
                    SlowMotionManager.Instance.Disable(false);

                    // Raise the StepInputReceived event
                    if (StepInputReceived != null)
                    {
                        StepInputReceived(this, new TutorialEventArgs { player = e.player, step = clubsmash });
                    }

                    return true;
                }

                return false;
            };

            InitTutorialStep(tempMove, StepMoveName.Clubsmash, e);
        }

        // Utility methods

        void SetCorrectPlayerPosition(PlayerController player, Vector3 stepOrigin)
        {
            player.actionsFsm.Fsm.Event("RESET");
            player.rigidbody.velocity = Vector3.zero;
            player.transform.position = stepOrigin;
            player.facingRight = true;
        }

        void InitTutorialStep(Move move, StepMoveName moveName, PlayerSensorEventArgs e)
        {
            _currentMove = move;
            _currentEventArgs = e;
            _currentName = moveName;
            CanGetInput = true;
        }

        bool IsTutorialEnded()
        {
            return _currentStep == _steps.Length - 1;
        }

        void Update()
        {
            if (_currentMove == null)
                return;

            if (CanGetInput == false)
                return;

            bool cond = _currentMove() && false == _ended;

            if (false == cond)
            {
                return;
            }

            CanGetInput = false;

            #if DEBUG
            if ((debug))
                Debug.Log(LogTag + _currentName + " done, cannot get input now.");
            #endif

            Destroy(_player.gameObject.GetComponent<VirtualInputController>());
            _player.inputCtrl.enabled = true;

            if (IsTutorialEnded()) // Si l'étape pour laquelle on vient de gagner est la dernière
            {
                _tutorialEnded = true;

                if (null != TutorialEnded)
                {
                    TutorialEnded(this, new TutorialEventArgs { step = _steps.Last(), player = _player });
                }
            }
            else
            {
                // Raise the StepEnded event
                if (StepEnded != null)
                {
                    StepEnded(this, new TutorialEventArgs { step = _steps[_currentStep], player = _player });
                }
            }

            _currentStep++;

            // Check moveName to know which step was just successful in order to start the next one

            switch (_currentName)
            {
                case StepMoveName.FirstGrab:
                    if (!backThrow.done)
                        StartCoroutine(InvokeBackThrow(_currentEventArgs));
                    break;
                case StepMoveName.SecondGrab:
                    if (!jumpOver.done)
                        StartCoroutine(InvokeJumpOver(_currentEventArgs));
                    break;
                case StepMoveName.JumpOver:
                    if (!frontThrow.done)
                        StartCoroutine(InvokeFrontThrow(_currentEventArgs));
                    break;
                case StepMoveName.GrabThrowFront:
                    if (!airGrab.done)
                        StartCoroutine(InvokeAirGrab(_currentEventArgs));
                    break;
                case StepMoveName.AirGrab:
                    if (!clubsmash.done)
                        StartCoroutine(InvokeClubsmash(_currentEventArgs));
                    break;
                case StepMoveName.Clubsmash:
                    _currentMove = null; // Tutorial end
                    break;
                default:
                    _currentMove = null; // Tutorial end
                    break;
            }
        }
    }
}
