/*
 * Plays a special-move effect from a PlayableDirector on its own GameObject. The object hides
 * itself in Awake. Play(true) shows it, plays the timeline and starts a coroutine that stops the
 * director and hides the object after the timeline's duration. Play(false) stops and hides at once
 * and cancels the pending stop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    [RequireComponent(typeof(PlayableDirector))]
    public class SpecialMoveFXCtrl : BaseBehaviour
    {
        
        #region INTERFACE

        /// <summary>
        /// Not read in this class.
        /// </summary>
        public string id;

        #endregion

        #region PRIVATE_VARIABLES

        private PlayableDirector _director;
        private Coroutine _stopper;

        #endregion

        #region UNITY_EVENTS

        // Use this for initialization
        void Awake()
        {
            _director = GetComponent<PlayableDirector>();
            // The effect stays hidden until Play(true) activates it.
            gameObject.SetActive(false);
        }

        #endregion
        
        #region PRIVATE_UTILS

        
        private IEnumerator StopDirectorDelay()
        {
            // The wait equals the timeline length in seconds and runs on scaled game time.
            yield return new WaitForSeconds((float) _director.duration);
            _director.Stop();
            gameObject.SetActive(false);
        }

        #endregion
        
        #region INTERFACE
        
        public void Play(bool play)
        {
            if (play)
            {
                gameObject.SetActive(true);
                _director.Play();
                // An earlier stopper is dropped so it cannot hide this play early.
                if (_stopper != null)
                    StopCoroutine(_stopper);
                _stopper = StartCoroutine(StopDirectorDelay());
            }
            else
            {
                // The pending stopper is cancelled before the object is hidden, so a later play
                // starts with no leftover delay.
                _director.Stop();
                if (_stopper != null)
                {
                    StopCoroutine(_stopper);
                }
                gameObject.SetActive(false);
                
            }
        }
        #endregion
    }
}
