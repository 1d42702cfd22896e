/*
 * Fades the materials of every MeshRenderer on this object and its children down to minAlphaValue
 * or back up to full opacity, one coroutine at a time. Hide and Show, called by CameraRayHiderCtrl
 * on trigger enter and exit, each stop the opposite fade before starting their own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider))]
    public class CameraRayHideableCtrl : MonoBehaviour
    {

        public MeshRenderer[] excludedMeshes;

        public bool debug;

        public float minAlphaValue = 0.2f;
        public float alphaChangeSpeed = 0.05f;

        private MeshRenderer[] _meshRenderers;

        private bool Excluded(MeshRenderer m)
        {
            return _meshRenderers.Contains(m);
        }

        const float MaxAlphaValue = 1f;

        private Coroutine _hider;
        private Coroutine _shower;

        void Start()
        {
            _meshRenderers = GetComponentsInChildren<MeshRenderer>();
        }

        /// <summary>
        /// Renderers fade one after another, not together: each drops alphaChangeSpeed per frame
        /// until it is at or below minAlphaValue, then is clamped to it. From 1 with speed 0.05 and
        /// minimum 0.2, one renderer takes about 16 frames before the next starts.
        /// </summary>
        IEnumerator StartHiding()
        {
            foreach (var mr in _meshRenderers)
            {
                // The colour is read once and stepped locally; writing .material gives each
                // renderer its own material instance in Unity.
                var c = mr.material.color;
                while (mr.material.color.a > minAlphaValue)
                {
                    c.a -= alphaChangeSpeed;
                    mr.material.color = c;
                    yield return null;
                }

                c.a = minAlphaValue;
                mr.material.color = c;
            }
        }

        /// <summary>
        /// Mirror of the hide fade, raising alpha per frame up to 1; a renderer already at 1 takes
        /// no frames.
        /// </summary>
        IEnumerator StartShowing()
        {
            foreach (var mr in _meshRenderers)
            {
                var c = mr.material.color;
                while (mr.material.color.a < MaxAlphaValue)
                {
                    c.a += alphaChangeSpeed;
                    mr.material.color = c;
                    yield return null;
                }
                c.a = MaxAlphaValue;
                mr.material.color = c;
            }
        }

        /// <summary>
        /// Stops any running hide or show, so only one of them changes the alpha.
        /// </summary>
        public void Hide()
        {
            if(debug)
            {
                Debug.Log("CameraRayHideable - Hide");
            }
            if (_hider != null)
            {
                StopCoroutine(_hider);
            }
            if (_shower != null)
            {
                StopCoroutine(_shower);
                _shower = null;
            }
            _hider = StartCoroutine(StartHiding());
        }

        /// <summary>
        /// Stops the other fade and restarts the show fade from each renderer's current alpha, so
        /// an interrupted hide reverses from where it stopped.
        /// </summary>
        public void Show()
        {
            if(debug)
            {
                Debug.Log("CameraRayHideable - Show, mesh renderers: " + _meshRenderers.Length);
            }
            if (_shower != null)
            {
                StopCoroutine(_shower);
            }
            if (_hider != null)
            {
                StopCoroutine(_hider);
                _hider = null;
            }
            _shower = StartCoroutine(StartShowing());
        }
    }
}
