/*
 * Switches the camera's depth of field to a point focus mode for the duration of the state. Entry
 * records the current focal target and aperture, optionally swaps in a named object and a new
 * aperture, and enables the mode by id. Exit restores the recorded values and disables the mode.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class CameraSetFocusPoint : FsmStateAction
    {
        public FsmString pointId;

        public FsmBool focusOnGameObject;
        public FsmString newFocusTargetName;
        public FsmFloat newAperture;

        private CameraController _cc;
        private GameObject _oldFocusPoint;
        private GameObject _newFocusPoint;
        private float _oldAperture;

        public override void Awake()
        {
            if (focusOnGameObject.Value) _newFocusPoint = GameObject.Find(newFocusTargetName.Value);
        }

        public override void OnEnter()
        {
            _cc = Object.FindObjectOfType<CameraController>();
            _oldFocusPoint = _cc.DepthOfField.focalTransform.gameObject;
            _oldAperture = _cc.DepthOfField.aperture;

            if (focusOnGameObject.Value)
            {
                // Awake's lookup runs only once, so the name is looked up again here if the object
                // was missing then. If it is still missing, the focal target and aperture stay as
                // they were.
                if (_newFocusPoint == null) _newFocusPoint = GameObject.Find(newFocusTargetName.Value);

                if (_newFocusPoint != null)
                {
                    _cc.DepthOfField.focalTransform = _newFocusPoint.transform;
                    _cc.DepthOfField.aperture = newAperture.Value;
                }
            }

            _cc.EnablePointFocusMode(pointId.Value);
        }

        public override void OnExit()
        {
            _cc.DepthOfField.focalTransform = _oldFocusPoint.transform;
            _cc.DepthOfField.aperture = _oldAperture;
            _cc.DisablePointFocusMode();
        }
    }
}
