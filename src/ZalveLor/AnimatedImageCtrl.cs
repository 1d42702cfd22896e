/*
 * Plays a frame-by-frame sprite animation on a UI Image from a SpriteSequence at fps frames per
 * second. Play and PlayOnce both stop any running animation and start the UpdateSprites coroutine,
 * which shows the image and steps through the frames on unscaled time. Stop halts the coroutine
 * and hides the image by zeroing its alpha. OnEnable either starts playing or hides the image, and
 * OnDisable stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class AnimatedImageCtrl : BaseBehaviour
    {
        public Image targetImage;
        public SpriteSequence spriteSequence;
        public float fps;
        public bool loop;
        public bool playOnEnable;
        
        public bool IsPlaying { get; private set; }

        private int _currentFrame;
        private Coroutine _animator;
        private bool _paused;

        private void Awake()
        {
            IsPlaying = false;
            _currentFrame = 0;
            targetImage.enabled = true;
        }

        private void OnEnable()
        {
            if (playOnEnable)
                Play();
            else
                ShowTargetImage(false);
        }
        
        private void OnDisable()
        {
            Stop();
        }

        public void ShowTargetImage(bool show)
        {
            // Visibility is done through alpha on a white tint, so the Image stays enabled but any
            // earlier colour tint is replaced.
            targetImage.color = new Color(1, 1, 1, show ? 1 : 0);
        }

        public void Play()
        {
            // Stop an already running animation.
            if (IsPlaying)
                Stop();
            
            _animator = StartCoroutine(UpdateSprites());
        }

        public void PlayOnce()
        {
            // Like Play, stop an already running animation first.
            if (IsPlaying)
                Stop();

            _animator = StartCoroutine(UpdateSprites(true));
        }

        public void Pause()
        {
            // Only sets the flag; the coroutine then idles at end of frame and keeps the current
            // frame.
            _paused = true;
        }

        public void Stop()
        {
            if (_animator != null)
            {
                StopCoroutine(_animator);
                _animator = null;
            }

            ShowTargetImage(false);
            IsPlaying = false;
        }

        private IEnumerator UpdateSprites(bool justOnce = false)
        {
            IsPlaying = true;
            _currentFrame = 0;
            ShowTargetImage(true);

            while (true)
            {
                if (!_paused)
                {
                    targetImage.sprite = spriteSequence.frames[_currentFrame];

                    // WaitForSecondsRealtime keeps the animation running while timeScale is 0; at
                    // fps 12 each frame shows for about 0.083 seconds.
                    yield return new WaitForSecondsRealtime(1f / fps);
                    _currentFrame++;

                    // Non-looping runs end after the last frame has shown for its full time;
                    // PlayOnce ends here even when loop is set, and only PlayOnce hides the image
                    // afterwards.
                    if (_currentFrame == spriteSequence.frames.Length)
                    {
                        if (!loop || justOnce)
                            break;
                        
                        _currentFrame = 0;
                    }
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            if(justOnce)
                ShowTargetImage(false);
            
            IsPlaying = false;
            _animator = null;
        }
    }
}
