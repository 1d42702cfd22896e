/*
 * Shows a hold-to-confirm prompt while the Rhino character is inside a player sensor area. The
 * sensor's found and lost events, subscribed in OnEnable and removed in OnDisable, turn the prompt
 * on or off, track sensed players and set their insidePromptTrigger flag. When a UI prefab and a
 * UIManager exist, a spawned gauge instance under the UI takes over display and fill; otherwise
 * the local circular image and child renderers are used. Update fills while Player 1 holds Punch
 * and invokes userConfirmedEvent once the amount reaches amountToDismiss.
 */
using ZenroNix.UI;
using UnityEngine;
using UnityEngine.Events;
using ZalveLor.Sensors;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ZalveLor
{
    public class InteractablePromptCtrl : BaseBehaviour
    {
        [Header("Data")]
        public Image circularProgress;
        public PlayerSensor areaSensor;
        /// <summary>
        /// Fill value at which the hold counts as confirmed; increaseRate is added per second, so
        /// values 1 and 0.5 need a two-second hold.
        /// </summary>
        public float amountToDismiss;
        public float increaseRate;
        public GameObject UIPromptPrefab;
        
        [Header("Animation")]
        public Curves.CurveType appearCurve;
        public float appearTime;
        public Curves.CurveType disappearCurve;
        public float disappearTime;
        
        [Header("Events")]
        public UnityEvent userConfirmedEvent;
        
        private Image[] _childImages;
        private SpriteRenderer[] _childSprites;
        private float _currentAmount;
        private bool _increasing;
        private bool _active;
        private Animator _animator;
        private Coroutine _appearer = null;
        private List<PlayerController> _sensedPlayers;
        private UIInputGaugeCtrl _gaugeInstance = null;
        private UIManager _uiMgr;

        private void Awake()
        {
            _sensedPlayers = new List<PlayerController>();
            _animator = GetComponent<Animator>();
            _childImages = GetComponentsInChildren<Image>();
            // Renderers are collected once here, so children added later are not toggled by
            // ShowSelf.
            _childSprites = GetComponentsInChildren<SpriteRenderer>();
            _uiMgr = FindObjectOfType<UIManager>();
        }

        private void OnEnable()
        {
            areaSensor.PlayerFound += OnPlayerFound;
            areaSensor.PlayerLost += OnPlayerLost;
            circularProgress.fillAmount = 0;
            ShowSelf(false);
            // Players already inside the area when this is enabled raise no found event, so they
            // are passed through the same handler here.
            foreach (var p in areaSensor.detectedPlayers)
                OnPlayerFound(areaSensor, new PlayerSensorEventArgs { player = p });
        }

        private void OnDisable()
        {
            // Clears each sensed player's flag here, since no lost event reaches this object once
            // the handlers are removed below.
            foreach (var p in _sensedPlayers)
                p.insidePromptTrigger = false;
            _sensedPlayers.Clear();
            _active = false;
            _increasing = false;
            _currentAmount = 0;

            if (_gaugeInstance != null)
            {
                Destroy(_gaugeInstance.gameObject);
                _gaugeInstance = null;
            }

            areaSensor.PlayerFound -= OnPlayerFound;
            areaSensor.PlayerLost -= OnPlayerLost;
        }

        private void Update()
        {
            UpdateCircularIndicator();
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            if (areaSensor != null)
                Gizmos.DrawLine(transform.position, areaSensor.transform.position);
        }

        public void ShowIndicator(bool show)
        {
            // The spawned gauge takes priority over the local circular image whenever it exists;
            // ShowSelf and SetFillAmount follow the same rule.
            if (_gaugeInstance)
                _gaugeInstance.gauge.enabled = show;
            else
                circularProgress.enabled = show;
        }
        
        public void ShowSelf(bool show)
        {
            if (_gaugeInstance)
                _gaugeInstance.Show(show);
            else
            {
                foreach (var image in _childImages)
                    image.enabled = show;
                foreach (var sprite in _childSprites)
                    sprite.enabled = show;
            }
        }

        private IEnumerator DoShowSelf(bool show)
        {
            // Picks the curve and duration by direction and lerps localScale between the current
            // scale and zero using the curve's output.
            var startSize = show ? transform.localScale : Vector3.zero;
            var endSize = show ? Vector3.zero : transform.localScale;
            var curve = show ? appearCurve : disappearCurve;
            var duration = show ? appearTime : disappearTime;
            
            yield return Curves.Animate(0, duration, Curves.GetCurve(curve), f =>
            {
                transform.localScale = Vector3.Lerp(startSize, endSize, f);
            });
        }

        private void UpdateCircularIndicator()
        {
            if (!_active) return;

            // Press and release are edge events: pressing starts the fill and releasing resets it
            // to zero, so the hold has to be continuous.
            if (InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Punch))
            {
                _increasing = true;
            }
            else if (InputManager.GetInputUp(InputManager.InputSource.Player1, InputManager.InputAction.Punch))
            {
                _increasing = false;
                _currentAmount = 0;
            }
            
            if (_increasing)
            {
                _currentAmount += increaseRate * Time.deltaTime;
                SetFillAmount(_currentAmount);
               
                // On confirm the prompt resets, hides, plays the Bounce trigger and deactivates;
                // it stays inactive until a Rhino is found again.
                if (_currentAmount >= amountToDismiss)
                {
                    _increasing = false;
                    _currentAmount = 0;
                    SetFillAmount(0);
                    userConfirmedEvent.Invoke();
                    ShowSelf(false);
                    _animator.SetTrigger("Bounce");
                    _active = false;
                }
            }
            else
            {
                SetFillAmount(0);
            }
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Only the Rhino character activates the prompt; other characters are ignored here and
            // in OnPlayerLost.
            if (e.player.character != PlayerController.Character.Rhino)
                return;

            if (UIPromptPrefab != null && _uiMgr)
            {
                // A new gauge is created on each found event; OnPlayerLost and OnDisable destroy
                // it.
                var promptInstance = Instantiate(UIPromptPrefab);
                promptInstance.transform.SetParent(_uiMgr.transform, false);
                _gaugeInstance = promptInstance.GetComponent<UIInputGaugeCtrl>();
                // worldRef ties the UI gauge to this object's transform.
                _gaugeInstance.worldRef = gameObject.transform;
            }
            
            e.player.insidePromptTrigger = true;
            _sensedPlayers.Add(e.player);
            SetFillAmount(0);
            _active = true;
            ShowSelf(true);
        }
        
        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino)
                return;
            
            e.player.insidePromptTrigger = false;
            _sensedPlayers.Remove(e.player);
            _active = false;
            ShowSelf(false);

            // With the gauge destroyed, SetFillAmount, ShowSelf and ShowIndicator go back to the
            // local images.
            if (_gaugeInstance != null)
            {
                Destroy(_gaugeInstance.gameObject);
                _gaugeInstance = null;
            }
        }

        private void SetFillAmount(float amount)
        {
            if (_gaugeInstance)
                _gaugeInstance.gauge.fillAmount = amount;
            else
                circularProgress.fillAmount = amount;
        }
    }
}
