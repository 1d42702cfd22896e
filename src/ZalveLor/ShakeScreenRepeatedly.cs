/*
 * Shakes the camera again and again while the state is active, with a strength that falls off with
 * the distance between the owner and the main player. Entry starts a delay coroutine. After
 * startDelay it sets _play and starts a loop that shakes and then waits timeBetween. Exit clears
 * _play and stops any coroutine still running.
 */
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class ShakeScreenRepeatedly : PlayerStateAction {
        public FsmFloat timeBetween;
        public FsmFloat startDelay;
    
        private Coroutine _repeater;
        private Coroutine _delayer;
        private AudioSource _source;
        private AudioReverbFilter _reverbFilter;
        private bool _play;

        public override void OnEnter() {
            Init();
        }

        public override void OnExit() {
            _play = false;
            if (_repeater != null)
                StopCoroutine(_repeater);
            if (_delayer != null)
                StopCoroutine(_delayer);
        }

        private IEnumerator StartWithDelay() {
            yield return new WaitForSeconds(startDelay.Value);
            _play = true;
            _repeater = StartCoroutine(ShakeRepeatedly());
            // Cleared so OnExit does not stop a coroutine that has already ended.
            _delayer = null;
        }

        private IEnumerator ShakeRepeatedly() {
            // Checking _play on each pass lets the loop end by itself once exit clears the flag.
            while (_play) {
                Shake();
                yield return new WaitForSeconds(timeBetween.Value);
            }
            _repeater = null;
        }

        private void Init() {
            _delayer = StartCoroutine(StartWithDelay());
        }

        private void Shake() {
            var dist = Vector3.Distance(Owner.transform.position, PlayersManager.Instance.MainPlayer.transform.position);

            const float shakeRadius = 20;
            const float shakeNear = 15;
            const float shakeMid = 9;
            const float shakeFar = 6;
            Debug.Log("Distance: " + dist);
            // Beyond shakeRadius no shake is sent. Examples: a distance of 12 gives 0.08, 7 gives
            // 0.15 and 3 gives 0.22 on every axis.
            if (dist > shakeRadius) return;
            var intensity = 0f;
            if (dist <= shakeNear && dist > shakeMid) {
                intensity = 0.08f;
            } else if (dist <= shakeMid && dist > shakeFar) {
                intensity = 0.15f;
            } else if (dist < shakeFar) {
                intensity = 0.22f;
            }
            var i = Vector3.zero;
            i.x = i.y = i.z = intensity;
            CameraController.Instance.Shake(0.6f, 11, 0.01f, 0.3f, i, i, 0f);
        }
    }
}
