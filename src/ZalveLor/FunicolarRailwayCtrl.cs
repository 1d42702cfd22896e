/*
 * Moves a carriage between two transforms when the monster character enters its player sensor.
 * Begin takes whichever end is nearer as the start and the other as the destination, so successive
 * trips alternate direction, then runs a curve-driven coroutine that lerps the position over
 * travelDuration seconds. While travelling, the door object is active and a travel sound plays.
 * When the coroutine's animation completes it calls End, which stops movement and sound, hides the
 * door, plays the end sound and sends the UI back to the HUD.
 */
using System.Collections;
using ZalveLor.Sensors;
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveLor
{
    public class FunicolarRailwayCtrl : BaseBehaviour
    {
        public Transform startPoint;

        public Transform endPoint;

        public PlayerSensor trigger;

        public GameObject door;

        public float travelDuration;

        public Curves.CurveType movementCurve;

        public bool disablePlayerInputDuringTravel;

        [Header("Sound")]
        public AudioClip soundOnStart;
        public AudioClip soundOnEnd;
        public AudioClip soundOnTravel;
        public float soundOnStartVolume = 1f;
        public float soundOnEndVolume = 1f;
        public float soundOnTravelVolume = 1f;
        public AudioReverbPreset reverb;

        private Vector3 _beginPoint;
        private Vector3 _endPoint;
        private Coroutine _mover;

        private PlayerController _targetPlayer;
        private ZenroNix.UI.UIManager _uiMgr;
        
        private AudioSourceController _currentTravelSound;

        private void Reset()
        {
            travelDuration = 5f;
        }

        private void Awake()
        {
            if (door != null)
                door.SetActive(false);

            _uiMgr = FindObjectOfType<ZenroNix.UI.UIManager>();
        }

        private void OnEnable()
        {
            trigger.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            trigger.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Every other character is ignored, and so is the monster while a trip is running
            // (_mover non-null), so re-entering the sensor mid-trip cannot restart it.
            if (e.player.character != PlayerController.Character.Monster || _mover != null)
                return;

            _targetPlayer = e.player;

            Begin();
        }

        public void MoveToStart()
        {
            transform.position = startPoint.transform.position;
        }

        public void MoveToEnd()
        {
            transform.position = endPoint.transform.position;
        }

        public void Begin()
        {
            // Both points are measured from the current position before it snaps to the begin
            // point; for example, 2 units from start and 10 from end gives a trip from start to
            // end. On an exact tie both helpers return startPoint.
            _beginPoint = GetClosestPoint();
            _endPoint = GetFurthestPoint();
            transform.position = _beginPoint;

            _mover = StartCoroutine(UpdateMovement());

            if (door != null)
                door.SetActive(true);

            AudioManager.Instance.Play(soundOnStart, 1f, 0f, 0, 1, default(Vector3), reverb, AudioType.SFX, false, false, true);
            // The handle is kept so End can stop this sound; the start sound's handle is not kept.
            _currentTravelSound = AudioManager.Instance.Play(soundOnTravel, 1f, 0, 0, 1, default(Vector3), AudioReverbPreset.Off, AudioType.SFX, true, false, true);

            if(_uiMgr != null)
                _uiMgr.SendUIEvent("GoToFunicolar");
        }

        public void End()
        {
            // Clearing _mover lets OnPlayerFound accept the next trip.
            StopCoroutine(_mover);
            _mover = null;

            if(door != null)
                door.SetActive(false);

            if (_currentTravelSound)
            {
                AudioManager.Instance.Stop(_currentTravelSound);
                _currentTravelSound = null;
            }
            AudioManager.Instance.Play(soundOnEnd, 1f, 0, 0, 1, transform.position, reverb, AudioType.SFX);
            
            if(_uiMgr != null)
                _uiMgr.SendUIEvent("GoToHUD");
        }

        public Vector3 GetClosestPoint()
        {
            float distFromStart = Vector3.Distance(transform.position, startPoint.position);
            float distFromEnd = Vector3.Distance(transform.position, endPoint.position);

            return distFromStart > distFromEnd
                ? endPoint.position
                : startPoint.position;
        }

        public Vector3 GetFurthestPoint()
        {
            float distFromStart = Vector3.Distance(transform.position, startPoint.position);
            float distFromEnd = Vector3.Distance(transform.position, endPoint.position);

            return distFromStart < distFromEnd
                ? endPoint.position
                : startPoint.position;
        }

        private IEnumerator UpdateMovement()
        {
            // Vector3.Lerp clamps t to 0..1, so whatever the chosen curve returns, the carriage
            // stays on the segment between the two points.
            yield return Curves.Animate(0f, travelDuration, Curves.GetCurve(movementCurve),
                t => {
                    transform.position = Vector3.Lerp(_beginPoint, _endPoint, t);
                });

            End();
        }
    }
}
