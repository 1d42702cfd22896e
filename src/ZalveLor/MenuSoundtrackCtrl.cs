/*
 * Pauses the menu music on this object's AudioSource while the trailer video plays, and resumes it
 * when the video stops. It does this by subscribing to the UIMenuTrailerCtrl found in Awake, only
 * while this component is enabled.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(AudioSource))]
    public class MenuSoundtrackCtrl : BaseBehaviour
    {
        private UIMenuTrailerCtrl _trailerCtrl;
        private AudioSource _audioSource;

        private void Awake()
        {
            _trailerCtrl = FindObjectOfType<UIMenuTrailerCtrl>();
            _audioSource = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            _trailerCtrl.VideoStarted += OnTrailerVideoStarted;
            _trailerCtrl.VideoStopped += OnTrailerVideoStopped;
        }

        private void OnDisable()
        {
            _trailerCtrl.VideoStarted -= OnTrailerVideoStarted;
            _trailerCtrl.VideoStopped -= OnTrailerVideoStopped;
        }

        private void OnTrailerVideoStarted(object sender, EventArgs e)
        {
            // Pauses only a clip that is playing. UnPause on stop resumes a paused clip.
            if (_audioSource.isPlaying)
                _audioSource.Pause();
        }

        private void OnTrailerVideoStopped(object sender, EventArgs e)
        {
            _audioSource.UnPause();
        }
    }
}
