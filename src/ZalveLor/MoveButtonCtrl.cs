/*
 * Fires pushedEvent when a player enters the PlayerSensor while performing the configured special
 * move in its Going or Hitting state. Start tints coloredMesh with that move's color from
 * SpecialMovesManager and passes singleUse to the Animator. Each accepted push invokes the event,
 * plays the click sound, restarts the Start trigger and counts the activation. With singleUse,
 * every push after the first is ignored.
 */
using System.Collections.Generic;
using ZalveLor.Sensors;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{
    [RequireComponent(typeof(Animator), typeof(PlayerSensor))]
    public class MoveButtonCtrl : BaseBehaviour
    {
        public SpecialMovesManager.SpecialMoveType allowedMove;
        public UnityEvent pushedEvent;
        public MeshRenderer coloredMesh;
        public AudioClip clickSound;
        public bool singleUse;

        private Animator _anim;
        private PlayerSensor _sens;

        /// <summary>
        /// The hashes come from const strings, which are compile-time values, so declaring them
        /// below these fields is fine.
        /// </summary>
        private static readonly int SingleUse = Animator.StringToHash(AnimSingleUseBool);
        private static readonly int StartHash = Animator.StringToHash(AnimStartTrigger);
        private const string AnimStartTrigger = "Start";
        private const string AnimSingleUseBool = "SingleUse";

        private List<PlayerController> _detectedPlayers;
        /// <summary>
        /// Counts accepted pushes; it is only compared against zero, for singleUse.
        /// </summary>
        private int _timesActivated;

        private void Reset()
        {
            singleUse = true;
        }

        private void Awake()
        {
            _anim = GetComponent<Animator>();
            _sens = GetComponent<PlayerSensor>();
        }

        private void OnEnable()
        {
            _sens.PlayerFound += OnPlayerFound;
        }

        private void Start()
        {
            var move = SpecialMovesManager.Instance.GetMove(allowedMove);
            // Reading .material gives this renderer its own material instance, so the tint does
            // not affect other buttons.
            coloredMesh.material.color = move.color;
            _anim.SetBool(SingleUse, singleUse);
        }

        private void OnDisable()
        {
            _sens.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Players not performing any special move are ignored.
            if (e.player.CurrentMove == null)
            {
                return;
            }
            
            if (allowedMove == e.player.CurrentMove.moveName)
            {
                // Only the Going and Hitting phases press the button; other phases of the right
                // move do nothing.
                if (e.player.CurrentMove.moveState == MoveEventArgs.MoveState.Going ||
                    e.player.CurrentMove.moveState == MoveEventArgs.MoveState.Hitting)
                {
                    if (singleUse && _timesActivated > 0)
                    {
                        return;
                    }
                    pushedEvent.Invoke();
                    AudioManager.Instance.Play(clickSound);
                    // Clearing the trigger first leaves exactly one Start pending, however many
                    // pushes arrive before the Animator consumes it.
                    _anim.ResetTrigger(StartHash);
                    _anim.SetTrigger(StartHash);
                    _timesActivated++;
                }
            }
        }
    }
}
