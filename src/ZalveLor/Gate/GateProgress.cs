using System;
using UnityEngine;

namespace ZalveLor.Gate
{
    /// <summary>
    /// Gate progress class Script. Used to represent the advance of the opening of the 
    /// gate. It triggers the opening of the door.
    /// </summary>
    public class GateProgress : MonoBehaviour
    {
        /// <summary>
        /// The gate must be assigned before OnEnable runs, or subscribing throws.
        /// </summary>
        public Gate gate;
        public float requiredTime;
        /// <summary>
        /// Used instead of requiredTime once the enemy group has no alive enemies.
        /// </summary>
        public float requireTimeQuick;
        /// <summary>
        /// When false, progress decays back toward zero while the card is absent. When true, the
        /// elapsed time is kept and opening resumes from it.
        /// </summary>
        public bool cumulative = true;
        public EnemyGroup enemyGroup;
        public bool debug;

        /// <summary>
        /// The elapsed time.
        /// </summary>
        private float _time;

        /// <summary>
        /// An indicator that rrefs if the gate is being opened.
        /// </summary>
        private bool _opening;

        /// <summary>
        /// The progress bar of the gate.
        /// </summary>
        private UnityEngine.UI.Image _progressBar;

        /// <summary>
        /// Called when [completed].
        /// </summary>
        public event EventHandler Completed;
        
		/// <summary>
		/// Raises the enable event wether the object is being showed.
		/// </summary>
        private void OnEnable()
        {
            gate.KeyFound += this.OnKeyFound;
            gate.KeyLost += this.OnKeyLost;
        }
        
        /// <summary>
        /// Raises the disable is when the object is being hidden.
        /// </summary>
        private void OnDisable()
        {
            gate.KeyFound -= this.OnKeyFound;
            gate.KeyLost -= this.OnKeyLost;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // Resets progress on first start only. Re-enabling the component keeps _time.
            _time = 0;
            _opening = false;
        }

        /// <summary>
        /// Updates the progress bar.
        /// </summary>
        private void Update()
        {
            if (_opening)
            {
                var requiredTime = this.GetRequiredTime();
                _time += Time.deltaTime;
                // The bar's x scale is the completed fraction. For example, 3 s elapsed of 6 s
                // required gives 0.5.
                _progressBar.transform.localScale = new Vector3(_time / requiredTime, 1.0f, 1.0f);

                // Completion disables this component, so Update stops and the event is raised only
                // once.
                if (_time >= requiredTime)
                {
                    this.TriggerCompleted();
                }
            }
            else if(!cumulative && _progressBar != null)
            {
                var requiredTime = this.GetRequiredTime();
                float velocity = 0f;
                // The velocity is reset every frame and the smooth time is one frame, so _time
                // drops close to zero almost at once.
                _time = Mathf.SmoothDamp(_time, 0f, ref velocity, Time.deltaTime);
                _progressBar.transform.localScale = new Vector3(_time / requiredTime, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Gets the required time of the gate.
        /// </summary>
        /// <returns>The required time.</returns>
        private float GetRequiredTime()
        {
            if (this.enemyGroup == null)
            {
                return this.requiredTime;
            }
            else
            {
                // The required time can change mid-opening when the last enemy dies, so the bar
                // fraction can jump.
                return this.enemyGroup.AliveEnemies > 0 ? this.requiredTime : this.requireTimeQuick;
            }
        }

        /// <summary>
        /// Raises the event when the card has been found.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnKeyFound(object sender, GateKeyEventArgs e)
        {
            // Passing true includes inactive objects, because the objective UI is normally hidden
            // until a key is found.
            var objUI = e.ownerPlayer.GetComponentInChildren<ZalveLor.UIObjectiveCtrl>(true);
            objUI.gameObject.SetActive(true);
            var bar = objUI.GetComponentInChildren<UIObjectiveBarCtrl>();
            _progressBar = bar.gameObject.GetComponent<UnityEngine.UI.Image>();
            _opening = true;
        }

        /// <summary>
        /// Raises the event when the card has been lost.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnKeyLost(object sender, GateKeyEventArgs e)
        {
            // Hides every objective UI in the scene, not only the owner's. Inactive ones aren't
            // found, which is fine since they are already hidden.
            foreach (ZalveLor.UIObjectiveCtrl obj in FindObjectsOfType<ZalveLor.UIObjectiveCtrl>())
            {
                obj.gameObject.SetActive(false);
            }
            _opening = false;
        }

        /// <summary>
        /// Triggers the completed event.
        /// </summary>
        public void TriggerCompleted()
        {
            if (this.Completed != null)
            {
                // Raised with null event args, so handlers must not read them.
                this.Completed(this, null);
            }

            if (debug)
            {
                Debug.Log(string.Format("{0} - GateProgress - Completed.", gate.name));
            }
            this.enabled = false;
        }
    }
}
