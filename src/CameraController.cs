/*
 * Drives a camera that follows the active players or a named focus point, and temporarily flies it
 * toward a zoom target. TargetPosition averages the valid players' positions and pushes the
 * profile's offset outward until their bounds fit the view. FixedUpdate then eases each axis
 * toward that point and clamps it to cameraBounds. EnableZoom arms a zoom that FixedUpdate carries
 * out; it ends through DisableZoomStep1 and, 0.1 s later, DisableZoomStep2, started by either an
 * auto-stop timer or a realtime cap timer. All movement is skipped while a CinemachineBrain sits
 * on the same object.
 */
using System.Runtime.InteropServices;
using Cinemachine;
using EZCameraShake;
using UnityEngine;
using ZalveLor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired.Utils.Libraries.TinyJson;
using UnityStandardAssets.ImageEffects;
using Debug = UnityEngine.Debug;

public class CameraController : BaseBehaviour {
	
    /// <summary>
    /// Each instance assigns this in its own Awake, so the last controller awakened holds it.
    /// </summary>
    public static CameraController Instance { get; private set; }

    #region serialized fields
    public List<Vector3> someList;

    /// <summary>
    /// Supplies offsets, follow times, rotation, noise and zFollow; Awake and FixedUpdate read it
    /// without a null check, so it must be assigned in the scene.
    /// </summary>
    public CameraProfile profile;

    /// <summary>
    /// When set, the follow branch of FixedUpdate moves the camera to the closest point of
    /// cameraBounds if it ends outside them; zoom movement is not clamped.
    /// </summary>
    public bool constrainCamera;
    public Bounds cameraBounds;

    public float distanceMultiplier = 0;

    public Vector3 offset = new Vector3(0, 5, -10);
    public bool followFacing = true;
    /// <summary>
    /// Added to the players' bounds size before the width-versus-height test in TargetPosition;
    /// only x and y are read, and the default adds 2 to the height.
    /// </summary>
    public Vector3 margin = (Vector3) new Vector2(0, 2);
    /// <summary>
    /// maxMargin and minMargin are added to each player's renderer max and min corners in
    /// TargetsBounds, so a minMargin.x of -1 widens the box one unit to the left.
    /// </summary>
    public Vector3 maxMargin;
    public Vector3 minMargin;

    /// <summary>
    /// The field of view the follow branch eases the camera toward.
    /// </summary>
    public float fov = 50f;
 
    public float maxPlayersDistance;
    public float followTime = 0.15f;

    public List<PlayerController> targetPlayers = new List<PlayerController>();
    /// <summary>
    /// Z of the first target at enable; with profile.zFollow off and no CurrentZone, the target
    /// point is pinned to this depth.
    /// </summary>
    public float playerStartZ;

    public DepthOfField depthOfField;
    /// <summary>
    /// Lower bound, in realtime seconds, for the timer that ends every zoom.
    /// </summary>
    public float maxZoomDuration = 3f;
    #endregion
    
    public bool CameraZoomActive { get; private set; }

    /// <summary>
    /// Starts true so DisableZoomStep1 does nothing until a zoom has run its first FixedUpdate
    /// step; FixedUpdate clears it and DisableZoomStep1 sets it again.
    /// </summary>
    private bool _fDistanceReset = true;
    private float _dofDefaultFocusDistance = 12.09f;
    /// <summary>
    /// The default blur is restored when a zoom ends and the max blur applied when one starts; both
    /// hold the same value here.
    /// </summary>
    private float _dofDefaultBlurValue = 4.85f;
    private float _dofMaxBlurValue = 4.85f;

    /// <summary>
    /// When non-null, replaces targetPlayers as the set ValidPlayers reads; OnEnable resets it to
    /// null.
    /// </summary>
    private List<Transform> _currentCameraTargets;
    private List<Transform> _cameraZoneTargets;

    public CameraProfileZoneCtrl CurrentZone { get; set; }

    public List<Transform> CameraZoneTargets {
        get { return _cameraZoneTargets; }
        // The setter writes the live target list, not the backing field the getter returns;
        // passing null follows targetPlayers as they change.
        set { _currentCameraTargets = value; }
    }
    
    /// <summary>
    /// A zoom is active while _triggerZoom and _zoomTriggered differ: EnableZoom raises the first,
    /// DisableZoomStep2 clears both.
    /// </summary>
    private bool _triggerZoom;
    private bool _zoomTriggered;
    private PlayerController _zoomTarget;
    private ZoomData _zoomData;
    /// <summary>
    /// _coroutineStarted and _fDistanceCalculated mark that the auto-stop timer and the one-time
    /// zoom setup have run; DisableZoomStep2 clears both.
    /// </summary>
    private bool _coroutineStarted;
    private bool _fDistanceCalculated;
    private float _dofFocusDistance;
    private bool _logged;
    private Coroutine _defaultDisabler;
    private Coroutine _autoStopDisabler;

    private Transform _oldTarget;
    private bool _playersVelocityReset;

    private DepthOfField _depthOfField;

    private bool _awoken;

    private Camera _camera;
    /// <summary>
    /// Found lazily among children and cached; Unity's null check also treats a destroyed camera as
    /// missing, so it is looked up again.
    /// </summary>
    private Camera camera {
        get {
            if (_camera == null) {
                _camera = GetComponentInChildren<Camera>();
            }

            return _camera;
        }
    }

    public DepthOfField DepthOfField {
        get { return _depthOfField; }
    }

    /// <summary>
    /// Uses the override list when set, else the followed players, keeping non-null transforms
    /// whose own GameObject is active (activeSelf, so a player under an inactive parent still
    /// counts). The lazy query re-runs on every use and sees the lists as they are then.
    /// </summary>
    private IEnumerable<Transform> ValidPlayers {
        get { return (_currentCameraTargets ?? targetPlayers.Select((p) => p.transform)).Where((player) => player != null && player.gameObject.activeSelf); }
    }

    private void Awake() {
        if (!_awoken) {
            _awoken = true;
            Instance = this;
        }

        // Gives each controller its own start point in the Perlin field, so the noise pattern
        // differs per run.
        _noiseOffsets = new Vector3(UnityEngine.Random.Range(-10000f, 10000f), UnityEngine.Random.Range(-10000f, 10000f), UnityEngine.Random.Range(-10000f, 10000f));
        _depthOfField = depthOfField == null ? GetComponentInChildren<DepthOfField>() : depthOfField;
        if(_depthOfField == null) { Logger.Log(Channel.Camera, Priority.High, "no Depth of Field component on Camera."); }

        // The profile's offset and follow time overwrite the inspector values at start.
        offset = profile.positionOffset;
        followTime = profile.posFollowTime;

        _noise = new FastNoise(1337);
        _noise.SetNoiseType(FastNoise.NoiseType.Perlin);
    }

    /// <summary>
    /// Runs after Awake and on every re-enable, including from FollowPlayer, rebuilding
    /// targetPlayers from scratch and snapping the camera to the first player, two units back along
    /// z.
    /// </summary>
    private void OnEnable() {
        targetPlayers = Utilities.GetCameraFollowablePlayers().ToList();
        _currentCameraTargets = null;
		// With no followable players the component turns itself off; FollowPlayer turns it back
		// on.
		if(targetPlayers.Count == 0) {
            Debug.Log(LogTag + "Camera has no target players, disabling CameraController.");
            enabled = false;
		} else {
            var player = targetPlayers.FirstOrDefault();
            playerStartZ = player.transform.position.z;

            if (_depthOfField != null) {
                _depthOfField.focalTransform = player.transform;
            }

            Vector3 pPos = targetPlayers.First().transform.position;
            pPos.z -= 2f;
            transform.position = pPos;
        }

        _hasCinemachine = GetComponent<CinemachineBrain>() != null;
        PlayersManager.Instance.PlayerRespawned += OnPlayerRespawned;
    }

    private void OnDisable() {
        PlayersManager.Instance.PlayerRespawned -= OnPlayerRespawned;
    }

    /// <summary>
    /// Remove then Add moves the respawned player to the end of the list, or adds it, without
    /// adding a second entry.
    /// </summary>
    private void OnPlayerRespawned(object sender, PlayersManager.PlayerSpawnEventArgs e) {
        targetPlayers.Remove(e.player);
        targetPlayers.Add(e.player);
    }

    private CameraFocusPointCtrl _currentFocusPoint;
    private FastNoise _noise;
    private float _elapsedTime;
    private Vector3 _noiseOffsets;
    private Bounds _lastBounds;

    /// <summary>
    /// Adds a Perlin jitter to the position each physics step; the movement that follows in
    /// FixedUpdate then eases from the jittered position.
    /// </summary>
    private void ApplyNoise()
    {
        _elapsedTime += Time.fixedDeltaTime;

        float resultX = 0;
        float resultY = 0;
        float resultZ = 0;

        // Time is scaled by frequencyGain and then by a per-axis frequency, so each axis samples
        // its own line through the noise field.
        float t = _elapsedTime * profile.noiseProfile.frequencyGain;

        Vector3 noiseCoordinate = new Vector3(profile.noiseProfile.noiseFrequency.x, profile.noiseProfile.noiseFrequency.y, profile.noiseProfile.noiseFrequency.z);
        noiseCoordinate *= t;
        noiseCoordinate += _noiseOffsets;

        // Mathf.PerlinNoise returns about 0..1, so subtracting 0.5 centres it on zero. Example: a
        // sample of 0.8 with x amplitude 0.2 moves the camera 0.3 * 0.2 = 0.06 units on x this
        // step.
        Vector3 rawNoise = new Vector3(Mathf.PerlinNoise(noiseCoordinate.x, 0) - 0.5f, Mathf.PerlinNoise(noiseCoordinate.y, 0) - 0.5f,
            Mathf.PerlinNoise(noiseCoordinate.z, 0) - 0.5f);

        resultX += rawNoise.x * profile.noiseProfile.noiseAmplitude.x;
        resultY += rawNoise.y * profile.noiseProfile.noiseAmplitude.y;
        resultZ += rawNoise.z * profile.noiseProfile.noiseAmplitude.z;

        transform.position += new Vector3(resultX, resultY, resultZ);
    }

    private void Update() {
        if (_hasCinemachine) { return; }

        if (!ZoomTriggered()) {
            UpdateCameraOffset();
        }
    }

    private void FixedUpdate() {
        if (_hasCinemachine) { return; }
        if (profile.noiseProfile != null) { ApplyNoise(); }

        // The zoom lerps with unscaled time, so it keeps moving even when Time.timeScale is 0.
        if (ZoomTriggered()) {
            CameraZoomActive = true;
            if (!_fDistanceCalculated) {
                // Started once per zoom, on its first step; the auto-stop path stops it.
                _defaultDisabler = StartCoroutine(InvokeDefaultDisabler());
                if (_depthOfField != null) {
                    _depthOfField.focalTransform = _zoomData.target.transform;

                    _depthOfField.maxBlurSize = _dofMaxBlurValue;
                }
                _fDistanceCalculated = true;
                _fDistanceReset = false;
			}

			// Each step closes speed * fixedUnscaledDeltaTime of the remaining gap; speed 5 at a
			// 0.02 s step closes 10% per step, an approach that slows as it nears.
			transform.position = Vector3.Lerp(transform.position, _zoomData.target.gameObject.transform.position + _zoomData.offset, _zoomData.speed * Time.fixedUnscaledDeltaTime);

			if (!_logged) {
                _logged = true;
			}

			// Started once per zoom and only when the zoom data asks for it; its wait uses scaled
			// time.
			if (!_coroutineStarted && _zoomData.autoStop) {
				_coroutineStarted = true;
				_autoStopDisabler = StartCoroutine(InvokeAutoStopDisabler(_zoomData.duration));
			}
		} else {
			// The velocity refs start at zero each step, so SmoothDamp carries no velocity between
			// steps and each call eases from rest.
			float smoothTime = 0f;

			var vel = Vector3.zero;
                
            var targetPosition = TargetPosition;
                
			var offset = targetPosition - transform.position;
            // The follow time is passed as the Slerp fraction, so 0.1 turns 10% of the remaining
            // angle per step.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, TargetRotation, _currentFocusPoint != null ? _currentFocusPoint.profile.rotFollowTime : profile.rotFollowTime);

            var targetPos = transform.position;

			float targetX = targetPosition.x - targetPos.x;
			float velX = 0f;
			// Each axis uses its own follow time, from the focus point's profile when one is
			// active, else the camera profile.
			targetPos.x = Mathf.SmoothDamp(targetPos.x, targetPos.x + targetX, ref velX, _currentFocusPoint != null ? _currentFocusPoint.profile.followTime.x : profile.followTime.x);

			float targetY = targetPosition.y - targetPos.y;
			float velY = 0f;
			targetPos.y = Mathf.SmoothDamp(targetPos.y, targetPos.y + targetY, ref velY, _currentFocusPoint != null ? _currentFocusPoint.profile.followTime.y : profile.followTime.y);

			float targetZ = targetPosition.z - targetPos.z;
			float velZ = 0f;
			targetPos.z = Mathf.SmoothDamp(targetPos.z, targetPos.z + targetZ, ref velZ, _currentFocusPoint != null ? _currentFocusPoint.profile.followTime.z : profile.followTime.z);

			transform.position = targetPos;

			// posFollowTime also serves as the smoothing time for the field of view.
			camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, fov, ref smoothTime,  _currentFocusPoint != null ? _currentFocusPoint.profile.posFollowTime : profile.posFollowTime);

			if (constrainCamera && !cameraBounds.Contains(transform.position)) {
				transform.position = cameraBounds.ClosestPoint(transform.position);
			}
		}
    }

    /// <summary>
    /// Switches profiles at once; when the new profile asks for it, posFollowTime is then animated
    /// from the old value to the new, replacing any animation still running. With no previous
    /// profile both values match and LerpFollowTime exits at once.
    /// </summary>
    public void SetCameraProfile(CameraProfile newProfile) {
        float oldFollowTime = profile != null ? profile.posFollowTime : newProfile.posFollowTime;
        profile = newProfile;

        if(!newProfile.lerpFollowTime) { return; }

        if (_posFollowLerper != null) {
            StopCoroutine(_posFollowLerper);
            _posFollowLerper = null;
        }

        _posFollowLerper = StartCoroutine(LerpFollowTime(oldFollowTime, newProfile.posFollowTime));
    }

    private Coroutine _posFollowLerper;

    /// <summary>
    /// Skips differences under 0.1; otherwise each callback writes the lerp into posFollowTime of
    /// the profile current at that moment, using the callback value as the fraction. Example: 0.5
    /// to 0.15 differs by 0.35 and is animated, while 0.2 to 0.25 is not.
    /// </summary>
    IEnumerator LerpFollowTime(float oldFollow, float newFollow) {
        if (Math.Abs(oldFollow - newFollow) < 0.1f) { yield break; }
        yield return Curves.Animate(0, profile.lerpTime, Curves.GetCurve(profile.lerpCurve), 
            (dt) => { profile.posFollowTime = Mathf.Lerp(oldFollow, newFollow, dt); });
        _posFollowLerper = null;
    }

    /// <summary>
    /// Only active focus points are searched; SingleOrDefault throws if two share the id, and an
    /// unknown id is logged and leaves the current focus point unchanged.
    /// </summary>
    public void EnablePointFocusMode(string focusPointName) {
        var allPoints = FindObjectsOfType<CameraFocusPointCtrl>();

        var point = allPoints.SingleOrDefault(p => p.id == focusPointName);
        if(point == null) {
            Logger.Log(Channel.Camera, Priority.High, LogTag + "No focus point called " + focusPointName);
            return;
        }

        _currentFocusPoint = point;
    }

    public void DisablePointFocusMode() {
        _currentFocusPoint = null;
    }

    /// <summary>
    /// With no valid players the camera holds position, and a focus point overrides the players
    /// entirely. Otherwise the players' average position is offset along positionOffset, pushed out
    /// by a distance chosen from whichever margin-padded bounds side, width or height, is larger.
    /// </summary>
    public Vector3 TargetPosition {
        get {
            if (!ValidPlayers.Any()) { return transform.position; }

            if (_currentFocusPoint != null) {
                return _currentFocusPoint.transform.position + _currentFocusPoint.profile.positionOffset;
            }

            var targetsCenter = ValidPlayers.Select(player => player.transform.position).Aggregate((acc, curr) => acc + curr) / ValidPlayers.Count();

            float horizontalSize = TargetsBounds.size.x + margin.x;
            float verticalSize = TargetsBounds.size.y + margin.y;

            if (horizontalSize > verticalSize)
            {
                float size = horizontalSize;
                float sizey = size / camera.aspect;
                // Width case: the needed view height is width / aspect, and distance = half that
                // height / tan(half fov). Example: width 16 at aspect 16/9 gives height 9; with
                // fov 50, 4.5 / tan(25°) ≈ 4.5 / 0.466 ≈ 9.65.
                float distance = sizey * 0.5f / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                var resultOffset = profile.positionOffset;
                float factor = resultOffset.y / resultOffset.z;
                resultOffset.y = resultOffset.z * factor;
                // Pushes the camera back along its offset by the distance that fits the width.
                resultOffset += resultOffset.normalized * distance;

                // Without zFollow the depth is pinned to the current zone, or failing that to the
                // starting depth.
                if(!profile.zFollow) {
                    targetsCenter.z = CurrentZone == null ? playerStartZ : CurrentZone.transform.position.z;
                }

                return targetsCenter + resultOffset;
            }

            // Height case: the push depends on the camera's current pitch rather than on the field
            // of view.
            var angle = transform.rotation.eulerAngles.x * Mathf.Deg2Rad; // Get X component of euler

            var sizeToFit = verticalSize * Mathf.Sin(angle); // Length of the opposite side of the
                                                             // triangle that the camera
                                                             // frustum forms
            var sizeX = sizeToFit * camera.aspect;

            var distanceZ = sizeToFit * 0.5f / Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

            var resultAdjustedOffset = profile.positionOffset;
            float factorAdjusted = resultAdjustedOffset.y / resultAdjustedOffset.z;
            resultAdjustedOffset.y = resultAdjustedOffset.z * factorAdjusted;

            // Example: height 10 at a 30° pitch gives sizeToFit 10 * 0.5 = 5 and a push of 5 / 2 *
            // 0.5 = 1.25 units; a level camera gets no push.
            float offsetFactorToAddToPos = sizeToFit / 2f * Mathf.Sin(angle);
            resultAdjustedOffset += resultAdjustedOffset.normalized * offsetFactorToAddToPos;

            if(!profile.zFollow) {
                targetsCenter.z = CurrentZone == null ? playerStartZ : CurrentZone.transform.position.z;
            }

            return targetsCenter + resultAdjustedOffset;
        }
    }

    public Quaternion TargetRotation {
        get {
            return Quaternion.Euler(_currentFocusPoint != null ? _currentFocusPoint.profile.rotationOffset : profile.rotationOffset);
        }
    }

    /// <summary>
    /// Union of each valid player's child MeshRenderer bounds, padded by the margins. With no valid
    /// players the corners stay at infinity, which TargetPosition avoids by checking ValidPlayers
    /// first.
    /// </summary>
    public Bounds TargetsBounds {
        get {
            var resultMin = Vector3.one * Mathf.Infinity;
            var resultMax = Vector3.one * Mathf.NegativeInfinity;
            foreach (var player in ValidPlayers)
            {
                var mRenderer = player.GetComponentInChildren<MeshRenderer>();
                if (mRenderer == null)
                {
                    resultMin = Vector3.zero;
                    resultMax = Vector3.zero;
                    continue;
                }

                var bounds = mRenderer.bounds;
                resultMin = Vector3.Min(resultMin, bounds.min + minMargin);
                resultMax = Vector3.Max(resultMax, bounds.max + maxMargin);
            }

            var result = new Bounds
            {
                min = resultMin,
                max = resultMax
            };

            return result;
        }
    }

    void UpdateCameraOffset() {
    }

    /// <summary>
    /// Enabling runs OnEnable, which rebuilds targetPlayers from
    /// Utilities.GetCameraFollowablePlayers, so afterwards the list is that query's result.
    /// </summary>
    public void FollowPlayer(PlayerController player) {
        targetPlayers.Add(player);

        if(!enabled && targetPlayers.Count > 0) {
            enabled = true;
        }
    }

    /// <summary>
    /// Removing the last player disables the controller, and OnDisable then drops the respawn
    /// subscription.
    /// </summary>
    public void UnfollowPlayer(PlayerController player) {
        targetPlayers.Remove(player);

        if (enabled && targetPlayers.Count == 0) {
            enabled = false;
        }
    }

    /// <summary>
    /// Only arms the zoom, which FixedUpdate begins on its next step. The current focus is saved
    /// for DisableZoomStep2 to restore, and a second call during a zoom swaps the data without
    /// restarting the timers.
    /// </summary>
    public void EnableZoom(ZoomData zoomData) {
        _triggerZoom = true;
        _zoomData = zoomData;
        if (_depthOfField != null) { _oldTarget = _depthOfField.focalTransform; }
    }

    public void Shake(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence, float delay) {
        StartCoroutine(DoShake(magnitude, roughness, fadeInTime, fadeOutTime, posInfluence, rotInfluence, delay));
    }

    /// <summary>
    /// The delay is in scaled time; running shakes are stopped first, so a new shake replaces
    /// rather than stacks on them.
    /// </summary>
    IEnumerator DoShake(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence, float delay) {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (CameraShaker.Instance == null) {
            Debug.LogError(LogTag + "No camera shaker found in the scene. Shake is disabled.");
            yield break;
        }

        CameraShaker.Instance.StopAllShakes();
        CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, posInfluence, rotInfluence);
    }

    /// <summary>
    /// Restores focus and blur, then clears both zoom flags so ZoomTriggered turns false and
    /// FixedUpdate returns to following.
    /// </summary>
    IEnumerator DisableZoomStep2(float delay) {
        yield return new WaitForSeconds(delay);

        if (_depthOfField != null) {
            _depthOfField.focalTransform = _oldTarget;
            _depthOfField.maxBlurSize = _dofDefaultBlurValue;
        }

        _fDistanceCalculated = false;

        _triggerZoom = false;
        _zoomTriggered = _triggerZoom;

        _coroutineStarted = false;
        _logged = false;
        CameraZoomActive = false;
    }

    public void DisableZoomStep1() {
        // _fDistanceReset guards against both disablers, or repeated calls, running the teardown
        // twice for one zoom; the zoom's pending disablers are stopped so they cannot end the next
        // zoom.
        if (!_fDistanceReset) {
            _fDistanceReset = true;
            if (_defaultDisabler != null) { StopCoroutine(_defaultDisabler); }
            if (_autoStopDisabler != null) { StopCoroutine(_autoStopDisabler); }

            // Saves a GUID-named .jpg to a subfolder of the user's Pictures folder, created if
            // absent; ScreenCapture writes it at the end of the frame, while the 0.1 s delay
            // before DisableZoomStep2 keeps the zoomed view.
            if (_zoomData.captureScreenshot) {
                string myPicturesPath =Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                string path = Path.Combine(myPicturesPath, "ZalveLor");
                Directory.CreateDirectory(path);
                var fileName = System.Guid.NewGuid().ToString() + ".jpg";
                var fullPath = Path.Combine(path, fileName).Replace("\\", "/");

                ScreenCapture.CaptureScreenshot(fullPath);
                Debug.Log(LogTag + "Screenshot location: "  + fullPath);
            }

            StartCoroutine(DisableZoomStep2(0.1f));
        }
    }

    private bool _hasCinemachine;

    /// <summary>
    /// True from EnableZoom until DisableZoomStep2, the only places that set the two flags apart
    /// and back together.
    /// </summary>
    bool ZoomTriggered() {
        return _triggerZoom != _zoomTriggered;
    }

    /// <summary>
    /// Scaled-time timer for zooms with autoStop; it cancels the realtime cap before running the
    /// teardown.
    /// </summary>
    IEnumerator InvokeAutoStopDisabler(float time) {
        yield return new WaitForSeconds(time);
        if (debug) { Debug.Log(LogTag + "auto stop disabled zoom."); }
        if (_defaultDisabler != null) { StopCoroutine(_defaultDisabler); }
        DisableZoomStep1();
    }

    /// <summary>
    /// Realtime cap on every zoom, waiting the larger of maxZoomDuration and the zoom's duration (3
    /// and 5 give 5 s), so a paused or slowed game still ends the zoom.
    /// </summary>
    IEnumerator InvokeDefaultDisabler() {
        yield return new WaitForSecondsRealtime(Mathf.Max(maxZoomDuration, _zoomData.duration));
        if (debug) { Debug.Log(LogTag + "zoom time exceeded maximum allowed, default disabler invoked."); }
        if (_autoStopDisabler != null) { StopCoroutine(_autoStopDisabler); }
        DisableZoomStep1();
    }
}
