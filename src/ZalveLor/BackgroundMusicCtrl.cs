/*
 * Plays background music each time the story manager reports that the player entered a level area.
 * When the event carries a clip, that clip replaces the current one. Awake caches the StoryManager
 * and the required AudioSource. OnEnable and OnDisable add and remove the handler, so Awake must
 * have found a StoryManager before the component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
    [RequireComponent(typeof(AudioSource))]
    public class BackgroundMusicCtrl : BaseBehaviour
    {
        #region Fields

        StoryManager _storyManager;
        AudioSource _audio;

        #endregion // Fields

        #region MonoBehaviour

        // Use this for initialization
        void Awake()
        {
            _storyManager = FindObjectOfType<StoryManager>();
            _audio = GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            _storyManager.PlayerEnteredLevelArea += OnPlayerEnteredLevelArea;
        }

        // Use this for application cleanup
        void OnDisable()
        {
            _storyManager.PlayerEnteredLevelArea -= OnPlayerEnteredLevelArea;
        }

        #endregion // MonoBehaviour

        #region Events

        void OnPlayerEnteredLevelArea(PlayerEnteredAreaEventArgs e)
        {
            // A null clip keeps the current clip, and Play starts it again from the beginning.
            if (e.newClip != null)
            {
                _audio.clip = e.newClip;
            }

            _audio.Play();
        }

        #endregion // Events
    }
}
