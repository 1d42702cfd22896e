/*
 * Moves a door between closedPoint and openPoint in response to sensors for players, trash bins
 * and barrels, or to direct calls. initialPropState sets the resting side: an Inactive gate opens
 * when something is sensed and closes when it leaves, and an Active gate does the reverse. At most
 * one GateOpener or GateCloser coroutine is tracked in _mover, and _opening/_closing record its
 * direction. A repeated trigger in the same direction is ignored, while an opposite one stops the
 * move and restarts it from the door's current position. During a close, a blocking trash-bin
 * sensor can reverse the door to open, and sounds are held back for the first five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Sensors;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{
    public class GateCtrl : PropCtrl
    {
        /// <summary>
        /// Raised through ItemsRequired with the gate's itemsRequired list when a trigger is
        /// accepted.
        /// </summary>
        public class ItemRequiredEventArgs:EventArgs
        {
            public string[] items;
        }
        /// <summary>
        /// The aliases share values: OPENED, Open and On equal Active (0), while Closed and Off
        /// equal Inactive (1).
        /// </summary>
        public enum BinaryPropState
        {
            Active,
            Inactive,
            OPENED = Active,
            Open = Active,
            On = Active,
            Closed = Inactive,
            Off = Inactive
        }

        public GameObject door;
        public Transform closedPoint;
        public Transform openPoint;
        public PlayerSensor mainSensor;
        public TrashBinSensor blockingTrashBinSensor;
        public UnityEvent onBlockingTrashBinFound;
        /// <summary>
        /// Checked only in HandlePlayerFound, after any running opposite move has been stopped.
        /// Lost events and the public open and close methods ignore it.
        /// </summary>
        public bool worksOnlyOnce = true;
        public TrashBinSensor trashBinSensor;
        public BarrelPropSensor barrelSensor;
        public Curves.CurveType openCurve;
        public Curves.CurveType closeCurve;
        public float openDelay;
        public float closeDelay;
        public float openDuration;
        public float closeDuration;
        public bool propEnabled;
        public BinaryPropState initialPropState;
        public PlayerController.Character[] canTriggerGate;
        public bool deactivateOnPlayerLost;
        public bool deactivateIfEmpty;
        public string[] itemsRequired;
        public GameObject[] activateObjectsOnClose;
        public GameObject[] disableObjectsOnClose;
        public GameObject[] activateObjectsOnOpen;
        public GameObject[] disableObjectsOnOpen;
        
        public event EventHandler<ItemRequiredEventArgs> ItemsRequired;

        public UnityEvent onOpen;
        public UnityEvent onClose;

        public AudioClip motionSound;
        public AudioClip endSound;

        /// <summary>
        /// The running GateOpener or GateCloser, or null when idle. Each coroutine nulls it itself
        /// when it finishes.
        /// </summary>
        private Coroutine _mover;
        private bool _worked;
        /// <summary>
        /// Changes only when a move completes, on a snap, or in ProcessPropState. It stays
        /// unchanged when a move is interrupted.
        /// </summary>
        private BinaryPropState _currentState;
        /// <summary>
        /// _opening and _closing are true only while the matching animation runs; the prediction
        /// checks read them.
        /// </summary>
        private bool _opening;
        private bool _closing;
        private AudioSource _audio;
        /// <summary>
        /// Stays false for the first five seconds after Awake (see LateEnableAudio).
        /// </summary>
        private bool _canPlayAudio;

        /// <summary>
        /// Sets inspector defaults when the component is added or reset in the editor.
        /// </summary>
        private void Reset()
        {
            worksOnlyOnce = false;
            openDuration = 1f;
            closeDuration = 1f;
            initialPropState = BinaryPropState.Inactive;
            propEnabled = true;
        }

        private void Awake()
        {
            _audio = GetComponent<AudioSource>();

            // Adds a fallback 3D AudioSource routed to the SoundFXManager's default mixer group,
            // which expects a SoundFXManager in the scene.
            if (_audio == null)
            {
                var sfxManager = FindObjectOfType<SoundFXManager>();

                _audio = gameObject.AddComponent<AudioSource>();
                _audio.playOnAwake = false;
                _audio.spatialBlend = 1;
                _audio.outputAudioMixerGroup = sfxManager.defaultSfxGroup;
            }
            
            // Snaps the door to the resting side with no animation or events.
            ProcessPropState(initialPropState);
            StartCoroutine(LateEnableAudio());
        }

        private void OnEnable()
        {
            if (mainSensor != null)
            {
                mainSensor.PlayerFound += OnPlayerFound;
                mainSensor.PlayerLost += OnPlayerLost;
            }

            if (trashBinSensor != null)
            {
                trashBinSensor.TrashBinFound += OnTrashBinFound;
                trashBinSensor.TrashBinLost += OnTrashBinLost;
            }

            if (barrelSensor != null)
            {
                barrelSensor.BarrelFound += OnBarrelFound;
                barrelSensor.BarrelLost += OnBarrelLost;
            }
        }

        private void OnDisable()
        {
            if (mainSensor != null)
            {
                mainSensor.PlayerFound -= OnPlayerFound;
                mainSensor.PlayerLost -= OnPlayerLost;
            }

            if (trashBinSensor != null)
            {
                trashBinSensor.TrashBinFound -= OnTrashBinFound;
                trashBinSensor.TrashBinLost -= OnTrashBinLost;
            }

            if (barrelSensor != null)
            {
                barrelSensor.BarrelFound -= OnBarrelFound;
                barrelSensor.BarrelLost -= OnBarrelLost;
            }
        }

        private void OnDrawGizmos()
        {
            if (mainSensor != null && door != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(mainSensor.transform.position, door.transform.position);
            }

            if (trashBinSensor != null && door != null)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(trashBinSensor.transform.position, door.transform.position);
            }
        }

        private IEnumerator LateEnableAudio()
        {
            yield return new WaitForSeconds(5);
            _canPlayAudio = true;
        }

        /// <summary>
        /// True when the running move is already the one an enter would start: an Inactive gate
        /// opening or an Active gate closing.
        /// </summary>
        private bool EnterPredictionCorrect()
        {
            return (initialPropState == BinaryPropState.Inactive && _opening) ||
                   (initialPropState == BinaryPropState.Active && _closing);
        }

        /// <summary>
        /// The mirror of EnterPredictionCorrect for exits: an Inactive gate closing or an Active
        /// gate opening.
        /// </summary>
        private bool ExitPredictionCorrect()
        {
            return (initialPropState == BinaryPropState.Inactive && _closing) ||
                   (initialPropState == BinaryPropState.Active && _opening);
        }

        /// <summary>
        /// Subscribed only while a close animates. It reverses the door open from where it stands
        /// and unsubscribes, so it fires at most once per close.
        /// </summary>
        private void OnBlockingTrashBinFound(object sender, TrashBinFoundEventArgs e)
        {
            StopCoroutine(_mover);
            _mover = null;
            _closing = false;
            _mover = StartCoroutine(GateOpener(0, door.transform));
            onBlockingTrashBinFound.Invoke();

            if (blockingTrashBinSensor != null)
            {
                blockingTrashBinSensor.TrashBinFound -= OnBlockingTrashBinFound;
            }
        }

        private void OnTrashBinFound(object sender, TrashBinFoundEventArgs e)
        {
            HandlePlayerFound();
        }

        private void OnTrashBinLost(object sender, TrashBinFoundEventArgs e)
        {
            // deactivateOnPlayerLost guards every lost path, so without it the gate never returns
            // on its own.
            if(deactivateOnPlayerLost == false)
            {
                return;
            }

            HandlePlayerLost();
        }

        /// <summary>
        /// A barrel leaving the sensor goes to the found path, and a barrel arriving goes to the
        /// lost path.
        /// </summary>
        private void OnBarrelLost(object sender, EventArgs e)
        {
            HandlePlayerFound();
        }

        private void OnBarrelFound(object sender, EventArgs e)
        {
            if (deactivateOnPlayerLost == false)
            {
                return;
            }

            HandlePlayerLost();
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Only players go through this filter; trash bins and barrels trigger the gate
            // whatever is in canTriggerGate.
            if (canTriggerGate.Contains(e.player.character) == false)
            {
                return;
            }

            HandlePlayerFound();
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (deactivateOnPlayerLost == false)
            {
                return;
            }

            HandlePlayerLost();
        }

        private void HandlePlayerFound()
        {
            if (propEnabled == false)
            {
                return;
            }

            // If a move in the same direction is running, it continues and nothing else is
            // checked. An opposite move is stopped, the blocking hook is removed and both flags
            // are cleared.
            if (_mover != null)
            {
                if (EnterPredictionCorrect())
                {
                    return;
                }

                StopCoroutine(_mover);
                _mover = null;
                if (blockingTrashBinSensor != null)
                {
                    blockingTrashBinSensor.TrashBinFound -= OnBlockingTrashBinFound;
                }
                _closing = false;
                _opening = false;
            }

            // This check comes after the interruption, so it can stop a once-only gate midway. For
            // example, an Inactive once-only gate opens, starts closing on exit, and on re-entry
            // the closer is stopped here and the door stays partway.
            if (worksOnlyOnce && _worked)
            {
                return;
            }

            // Raising the event does not block or delay the opening.
            if (itemsRequired.Any() && ItemsRequired != null)
            {
                ItemsRequired(this, new ItemRequiredEventArgs{items = itemsRequired});
            }

            _worked = true;

            // Passing door.transform makes the move start from the door's current spot instead of
            // jumping to the far end.
            _mover = initialPropState == BinaryPropState.Inactive
                ? StartCoroutine(GateOpener(0, door.transform))
                : StartCoroutine(GateCloser(0, door.transform));
        }

        private void HandlePlayerLost()
        {
            if (propEnabled == false)
            {
                return;
            }

            // Collects what is still inside, used when deactivateIfEmpty is set.
            var trashBinDetected = false;

            if (trashBinSensor != null)
            {
                trashBinDetected = trashBinSensor.sensingTrashBin;
            }

            var barrelDetected = false;
            if (barrelSensor != null)
            {
                barrelDetected = barrelSensor.isSensingBarrel;
            }

            var players = new List<PlayerController>();
            if (mainSensor != null)
            {
                // Drops null entries and anything without a PlayerController, and ignores
                // Environment and Slime characters.
                players = mainSensor.detectedPlayers
                    .Where(p => p != null)
                    .Where(p =>
                    {
                        var plyCtrl = p.GetComponent<PlayerController>();
                        if (plyCtrl != null)
                        {
                            return plyCtrl.character != PlayerController.Character.Environment &&
                                   plyCtrl.character != PlayerController.Character.Slime;
                        }

                        return false;
                    }).ToList();
            }

            // With deactivateIfEmpty, the gate stays put while any counted player, bin or barrel
            // remains. Without it, the first one to leave triggers the return.
            if (deactivateIfEmpty)
            {
                if (players.Count > 0 || trashBinDetected || barrelDetected)
                {
                    return;
                }
            }

            if (_mover != null)
            {
                if (ExitPredictionCorrect())
                {
                    return;
                }

                StopCoroutine(_mover);
                _mover = null;
                _closing = false;
                _opening = false;
            }

            // The reverse of the enter move, again starting from the door's current position.
            _mover = initialPropState == BinaryPropState.Inactive
                ? StartCoroutine(GateCloser(0, door.transform))
                : StartCoroutine(GateOpener(0, door.transform));
        }

        private void PlayMovingSound()
        {
            if (motionSound == null || _audio == null || _canPlayAudio == false)
            {
                return;
            }
            
            // The motion clip loops until PlayEndSound stops it.
            _audio.clip = motionSound;
            _audio.loop = true;
            _audio.Play();
        }

        private void PlayEndSound()
        {
            // Uses the same guard as PlayMovingSound, so nothing plays while audio is locked or
            // there is no AudioSource.
            if (motionSound == null || _audio == null || _canPlayAudio == false)
            {
                return;
            }
            
            _audio.Stop();
            _audio.loop = false;
            _audio.PlayOneShot(endSound);
        }

        private IEnumerator GateOpener(float delay = 0, Transform startPositionOverride = null)
        {
            if (blockingTrashBinSensor != null)
            {
                blockingTrashBinSensor.TrashBinFound -= OnBlockingTrashBinFound;
            }

            // Approx3 compares within a tolerance. With an override position, the animation runs
            // even if the door is already open.
            if (startPositionOverride == null && pb_Math.Approx3(door.transform.position, openPoint.transform.position))
            {
                yield break;
            }

            // Delays of 0.001 s or less skip the wait.
            if (delay > 0.001f)
            {
                yield return new WaitForSeconds(delay);
            }

            _opening = true;
            PlayMovingSound();
            // Without an override, the door snaps to closedPoint so the move always covers the
            // full closed-to-open path.
            door.transform.position = startPositionOverride == null ? closedPoint.position : startPositionOverride.position;
            var lerpFrom = startPositionOverride == null
                ? closedPoint.position
                : door.transform.position;

            // The door moves along the line from lerpFrom to openPoint by the curve's value s; for
            // example, s = 0.5 puts it halfway.
            yield return Curves.Animate(openDelay, openDuration, Curves.GetCurve(openCurve), s =>
            {
                door.transform.position = Vector3.Lerp(lerpFrom, openPoint.position, s);
            });

            _opening = false;
            // Clearing _mover marks the gate idle, which HandlePlayerFound and HandlePlayerLost
            // rely on to start a fresh move.
            _mover = null;
            _currentState = BinaryPropState.Active;
            PlayEndSound();
            onOpen.Invoke();

            // These arrays are walked in full after every completed open; all the on-open and
            // on-close lists run this way.
            foreach (var o in activateObjectsOnOpen)
            {
                o.SetActive(true);
            }

            foreach (var o in disableObjectsOnOpen)
            {
                o.SetActive(false);
            }
        }

        private IEnumerator GateCloser(float delay = 0, Transform startPositionOverride = null)
        {
            if (blockingTrashBinSensor != null)
            {
                blockingTrashBinSensor.TrashBinFound -= OnBlockingTrashBinFound;
            }

            // The same as in GateOpener, but measured against closedPoint.
            if (startPositionOverride == null && pb_Math.Approx3(door.transform.position, closedPoint.transform.position))
            {
                yield break;
            }

            if (delay > 0.001f)
            {
                yield return new WaitForSeconds(delay);
            }

            // The blocking hook is attached only once any delay has passed, and only for the
            // closing animation.
            if (blockingTrashBinSensor != null)
            {
                blockingTrashBinSensor.TrashBinFound += OnBlockingTrashBinFound;
            }

            _closing = true;
            PlayMovingSound();
            door.transform.position = startPositionOverride == null ? openPoint.position : startPositionOverride.position;
            var lerpFrom = startPositionOverride == null
                ? openPoint.position
                : door.transform.position;

            // The curve value s moves the door from lerpFrom toward closedPoint over
            // closeDuration, after closeDelay.
            yield return Curves.Animate(closeDelay, closeDuration, Curves.GetCurve(closeCurve), s =>
            {
                door.transform.position = Vector3.Lerp(lerpFrom, closedPoint.position, s);
            });

            _closing = false;
            _mover = null;
            _currentState = BinaryPropState.Inactive;
            PlayEndSound();
            onClose.Invoke();

            foreach (var o in activateObjectsOnClose)
            {
                o.SetActive(true);
            }

            foreach (var o in disableObjectsOnClose)
            {
                o.SetActive(false);
            }

            // Detached again once the close completes, so a bin arriving afterwards does nothing.
            if (blockingTrashBinSensor != null)
            {
                blockingTrashBinSensor.TrashBinFound -= OnBlockingTrashBinFound;
            }
        }

        public override void EnableProp()
        {
            propEnabled = true;
        }

        /// <summary>
        /// Toggles on _currentState, not on the door's position. After an interrupted move the
        /// state is unchanged, so the same direction runs again. For example, an Inactive gate with
        /// its door midway snaps back to closedPoint and reopens.
        /// </summary>
        public override void ActivateProp(float delay = 0)
        {
            if (propEnabled == false)
            {
                return;
            }

            if (_mover != null)
            {
                StopCoroutine(_mover);
                _mover = null;
            }

            _mover = StartCoroutine(_currentState == BinaryPropState.Inactive
                ? GateOpener(delay)
                : GateCloser(delay));
        }

        public override void PropUsed()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Snaps the door with no animation or events and leaves any running _mover alone.
        /// </summary>
        public void ProcessPropState(BinaryPropState state)
        {
            door.transform.position = state == BinaryPropState.Active ? openPoint.position : closedPoint.position;
            _currentState = state;
        }

        /// <summary>
        /// Opens from the door's current position, and clearing _closing keeps the prediction
        /// checks in line with the new move.
        /// </summary>
        public void OpenDoorOverride()
        {
            if (propEnabled == false)
            {
                return;
            }

            if (_mover != null)
            {
                StopCoroutine(_mover);
                _mover = null;
            }

            _closing = false;
            _mover = StartCoroutine(GateOpener(0, door.transform));
        }

        /// <summary>
        /// The snap branch skips the propEnabled check and does not stop a running move. The
        /// animated branch starts from closedPoint unless the door is already open.
        /// </summary>
        public void OpenDoor(bool snap = false)
        {		
            if (snap)
            {
                door.transform.position = openPoint.transform.position;
                _currentState = BinaryPropState.Active;
            }
            else
            {
                if (propEnabled == false)
                {
                    return;
                }

                if (_mover != null)
                {
                    StopCoroutine(_mover);
                    _mover = null;
                }

                _mover = StartCoroutine(GateOpener());
            }
        }

        /// <summary>
        /// The closing counterpart of OpenDoorOverride: it closes from the current position and
        /// clears _opening.
        /// </summary>
        public void CloseDoorOverride()
        {
            if (propEnabled == false)
            {
                return;
            }

            if (_mover != null)
            {
                StopCoroutine(_mover);
                _mover = null;
            }

            _opening = false;
            _mover = StartCoroutine(GateCloser(0, door.transform));
        }

        /// <summary>
        /// Mirrors OpenDoor: the snap branch sets the closed position and state, and the animated
        /// branch closes from openPoint.
        /// </summary>
        public void CloseDoor(bool snap = false)
        {
            if (snap)
            {
                door.transform.position = closedPoint.transform.position;
                _currentState = BinaryPropState.Inactive;
            }
            else
            {
                if (propEnabled == false)
                {
                    return;
                }

                if (_mover != null)
                {
                    StopCoroutine(_mover);
                    _mover = null;
                }

                _mover = StartCoroutine(GateCloser());
            }
        }

        /// <summary>
        /// Counts raw detectedPlayers, so null, Environment and Slime entries are included, unlike
        /// in HandlePlayerLost. It adds one for a sensed trash bin and one for a sensed barrel.
        /// </summary>
        public int GetSensedEntitiesCount()
        {
            int count = 0;
            if ( mainSensor != null )
            {
                count += mainSensor.detectedPlayers.Count;
            }

            if ( trashBinSensor != null )
            {
                count += trashBinSensor.sensingTrashBin ? 1 : 0;
            }

            if ( barrelSensor != null )
            {
                count += barrelSensor.isSensingBarrel ? 1 : 0;
            }

            return count;
        }
    }
}
