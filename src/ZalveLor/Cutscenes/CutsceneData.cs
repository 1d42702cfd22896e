/*
 * Asset describing a cutscene: a name, a timeline director, flags for player input, enemy AI and
 * black bars, and read-only start and end state.
 */
using System.Collections;
using ZalveLor;
using UnityEngine;
using UnityEngine.Playables;

// ReSharper disable once CheckNamespace
namespace ZalveLor.Cutscenes 
{
    public class CutsceneData : ScriptableObject
    {
        [Header("Main")]
        public string cutsceneName;
        public PlayableDirector timeline;

        [Header("Parameters")]
        public bool disablePlayersInput;
        public bool disableEnemiesAi;
        public bool showBlackBars;

        public bool Started { get; private set;}
        public bool Ended { get; private set; }

        /// <summary>
        /// Run as a coroutine, it waits one frame and ends, without playing the timeline or setting
        /// Started or Ended.
        /// </summary>
        public IEnumerator Play()
        {
            yield return null;
        }

        public void SetTime(float time)
        {
            // The float widens to the director's double time, measured in seconds.
            timeline.time = time;
        }

    }
}
