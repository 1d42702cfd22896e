/*
 * Chooses which pause menu page is shown by playing Timeline transitions on the attached
 * PlayableDirector. A transition deactivates the current page's controller, picks a timeline from
 * Pages and plays it. Update then polls the director until its time reaches its duration and
 * activates the target page. Only one transition runs at a time, and any request made during one
 * is dropped. Start finishes a transition to the default target, Main, so Main is the active page
 * when play begins.
 */
using ZenroNix.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    [RequireComponent(typeof(PlayableDirector))]
    public class PauseMenuCtrl : BaseBehaviour
    {
        public enum Page
        {
            Main,
            MovesList,
            Controls,
            Credits,
            Options
        }

        /// <summary>
        /// Links a Page to the controller that is switched on and off for it, and to the timelines
        /// played when entering it and when leaving it for Main.
        /// </summary>
        [Serializable]
        public struct PageConfig
        {
            public Page page;
            public PauseMenuPageCtrl pageCtrl;
            public TimelineAsset TransitionTo;
            public TimelineAsset TransitionFrom;
        }

        #region Inspector

        /// <summary>
        /// List.Find returns a default PageConfig with a null pageCtrl when no entry matches, so
        /// every Page that can be reached needs an entry here.
        /// </summary>
        public List<PageConfig> Pages;

        #endregion

        #region Fields
        
        private PlayableDirector _playableDirector;

        private Page _currentPage;
        private bool _isTransitioning;
        private Page _transitioningFrom;
        private Page _transitioningTo;
        private UIManager _uiMgr;

        #endregion

        #region Behaviour Functions

        private void Start()
        {
            // _transitioningTo still holds its default, Main, so this activates the Main page
            // without playing any timeline.
            OnTransitionFinish();
        }

        private void Awake()
        {
            _playableDirector = GetComponent<PlayableDirector>();
            _uiMgr = FindObjectOfType<UIManager>();
        }


        private void Update()
        {
            // Completion is found by polling: once the director's time reaches the timeline's
            // duration, the target page is activated.
            if (_isTransitioning && _playableDirector.time >= _playableDirector.duration)
            {
                OnTransitionFinish();
            }
        }

        #endregion

        #region Methods

        public void TransitionTo(Page page)
        {
            if (_isTransitioning)
            {
                if (debug) Debug.Log(LogTag + "Can't begit transition. Another transition is in progress.");
                return;
            }

            OnTransitionStart(page);

            // Entering Main plays the TransitionFrom of the page being left, and any other target
            // plays its own TransitionTo. Example: Main to Options plays the TransitionTo of
            // Options, and Options back to Main plays the TransitionFrom of Options.
            if (_transitioningTo == Page.Main)
                _playableDirector.playableAsset = Pages.Find(t => t.page == _transitioningFrom).TransitionFrom;
            else
                _playableDirector.playableAsset = Pages.Find(t => t.page == _transitioningTo).TransitionTo;

            _playableDirector.Play();
        }

        #region Transition Callbacks

        public void OnTransitionStart(Page page)
        {
            if (debug) Debug.Log(LogTag + "Begin transition to " + page);
            _isTransitioning = true;

            _transitioningFrom = _currentPage;
            _transitioningTo = page;
            // The page being left is made inactive before its timeline starts, so its elements
            // stop responding during the transition.
            Pages.Find(t => t.page == _transitioningFrom).pageCtrl.SetActive(false);
        }

        public void OnTransitionFinish()
        {
            _currentPage = _transitioningTo;
            _isTransitioning = false;

            Pages.Find(t => t.page == _currentPage).pageCtrl.SetActive(true);

            if (debug) Debug.Log(LogTag + "Current page set to " + _currentPage);
        }
        #endregion

        #endregion
    }
}
