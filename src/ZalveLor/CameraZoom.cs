/*
 * Starts a camera zoom on a player after an optional delay. ZoomData carries the settings to
 * CameraController.EnableZoom. On entry the action fills it, mirroring the X offset to the
 * player's facing, and hands it to a coroutine that waits before zooming. On exit, disableOnExit
 * ends the zoom through DisableZoomStep1.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [System.Serializable]
    public class ZoomData
    {
        public PlayerController target;
        public Vector3 offset = new Vector3(0, 1.3f, 0);
        public float duration = .2f;
        public float speed = 50f;
        public bool autoStop = true;
        public bool captureScreenshot = false;
    }

    public class CameraZoom : PlayerStateAction
    {
        public FsmOwnerDefault target;

        public FsmVector3 offset = new Vector3(0, 1.3f, 0);
        public FsmFloat speed = 50f;

        [HutongGames.PlayMaker.Tooltip(
            "If this option is checked the zoom will stop automatically after duration seconds. If not, duration will be ignored and it must be stopped when desired using the action CameraZoomDisable")]
        public FsmBool autoStop = true;

        [HutongGames.PlayMaker.Tooltip("If slow motion is already occurring and this value is checked, then this action won't do anything.")]
        public FsmFloat duration;

        public FsmBool captureScreenshot = false;

        public FsmBool disableOnExit = false;

        public FsmFloat delay = 0;

        public FsmBool useInMultiplayer = false;

        private FsmGameObject _owner;
        private CameraController _cc;

        private Vector3 _newOffset;

        public override void OnEnter()
        {
            if (Allowed())
            {
                Init();
                PerformZoom();
            }
        }

        public override void OnExit()
        {
            // _cc is assigned only in Init, which runs on entry when Allowed returns true.
            if (disableOnExit.Value) _cc.DisableZoomStep1();
        }

        public override void Reset()
        {
            offset = new Vector3(0, 1.3f, 0);
            speed = 50f;
            autoStop = true;
            duration = 1f;
            captureScreenshot = false;
            delay = 0;
            useInMultiplayer = false;
        }

        void Init()
        {
            _owner = (FsmGameObject)Fsm.GetOwnerDefaultTarget(target);
            // The controller is looked up from the main camera upward through its parents.
            _cc = Camera.main.GetComponentInParent<CameraController>();
            PlayerController prs = _owner.Value.GetComponent<PlayerController>();

            // Facing is read once, here. An offset of (0.5, 1.3, 0) becomes (-0.5, 1.3, 0) for a
            // player facing left, even if the player turns during the delay.
            _newOffset = new Vector3(offset.Value.x * (prs.facingRight ? 1 : -1), offset.Value.y, offset.Value.z);
        }

        void PerformZoom()
        {
            ZoomData zd = new ZoomData
            {
                target = _owner.Value.GetComponent<PlayerController>(),
                offset = _newOffset,
                duration = duration.Value,
                speed = speed.Value,
                autoStop = autoStop.Value,
                captureScreenshot = captureScreenshot.Value
            };

            StartCoroutine(DelayCameraZoom(delay.Value, zd));
        }

        bool Allowed()
        {
            return true;
        }

        System.Collections.IEnumerator DelayCameraZoom(float seconds, ZoomData zd)
        {
            // The zoom data was built on entry, so settings changed during the delay are not used.
            yield return new WaitForSeconds(seconds);
            _cc.EnableZoom(zd);
        }
    }
}
