using ZalveLor.Player;
using ZalveLor.Sensors;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    /// <summary>
    /// Controls the visualization of the hints 
    /// </summary>
    public class HintCtrl : MonoBehaviour
    {
        /// <summary>
        /// Animator used for the animation of the hints
        /// </summary>
        public Animator animator;

        /// <summary>
        /// Sensors used to detect players
        /// </summary>
        PlayerSensor _sensor;

        /// <summary>
        /// Coroutine used to trigger the message.
        /// </summary>
        Coroutine _messageTriggerer;

        /// <summary>
        /// Given in seconds before the hint animation starts.
        /// </summary>
        public int startDelay = 3;

        // Use this for initialization
        void Awake()
        {
            _sensor = GetComponent<PlayerSensor>();

            if (_sensor == null)
            {
                // A missing sensor is logged here, but OnEnable still dereferences it and throws.
                Debug.LogError("HitCtrl - Player sensor is needed for this to work properly");
            }
        }

        /// <summary>
        /// Enables events
        /// </summary>
        private void OnEnable()
        {
            _sensor.PlayerFound += OnPlayerFound;
            _sensor.PlayerLost += OnPlayerLost;
        }

        /// <summary>
        /// Disables events
        /// </summary>
        private void OnDisable()
        {
            _sensor.PlayerFound -= OnPlayerFound;
            _sensor.PlayerLost -= OnPlayerLost;
        }
        

        /// <summary>
        /// Function executed when a player is detected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (CanHandleMessage(e.player))
            {
                _messageTriggerer = StartCoroutine(ShowMessage());
            }
        }

        /// <summary>
        /// Function executed when a player is lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (CanHandleMessage(e.player))
            {
                this.animator.SetTrigger("Stop");
                // Stop is triggered even when the delay has passed and Start already fired, so the
                // animator must handle Stop from the shown state.
                if (_messageTriggerer != null) StopCoroutine(_messageTriggerer);
            }
        }

        /// <summary>
        /// Check wether the hint can be handled
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        private bool CanHandleMessage(PlayerController player)
        {
            return player.character == PlayerController.Character.Rhino;
        }

        /// <summary>
        /// Corroutine that controls the trigger of the animation
        /// </summary>
        /// <returns></returns>
        IEnumerator ShowMessage()
        {
            // Clears a pending Stop from an earlier exit so it doesn't cancel this Start.
            this.animator.ResetTrigger("Stop");
            yield return new WaitForSeconds(this.startDelay);
            this.animator.SetTrigger("Start");
        }

    }
}
