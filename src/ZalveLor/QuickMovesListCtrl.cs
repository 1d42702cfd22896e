/*
 * On-screen moves list for one input source, showing one of three groups of TextMeshPro command
 * labels plus a background. Two flags choose the group: rhino transformed and special moves
 * unlocked. They are copied from GlobalDataManager 0.2 seconds after Start and are also set by the
 * RhinoTransformed and SpecialMovesUnlocked events, which hide everything. Each frame, pressing
 * MovesList on the InputController with the matching source toggles the background and every label
 * in the chosen group.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class QuickMovesListCtrl : BaseBehaviour
    {
        public bool visibleOnAwake;
        public GameObject commandsParent;
        public InputManager.InputSource source;
        public Image background;

        public GameObject rhinoNormalCommandsParent;
        public GameObject rhinoTransformedCommandsParent;
        public GameObject rhinoSpecialMovesCommandsParent;

        private InputController _targetPlayer;
        private const string RHINO_TRANSFORMED_EVENT = "RhinoTransformed";
        private const string MOVES_UNLOCKED_EVENT = "SpecialMovesUnlocked";
        private ZalveLor.SaveGame.GlobalDataManager _gdm;
        private bool _rhinoTransformed;
        private bool _rhinoMoves;

        private void Awake()
        {
            _gdm = FindObjectOfType<ZalveLor.SaveGame.GlobalDataManager>();
            // SingleOrDefault throws if two controllers share the source and returns null if none
            // does; Update calls it every frame, so exactly one must exist.
            _targetPlayer = FindObjectsOfType<InputController>().SingleOrDefault(c => c.inputSource == source);
            // Everything starts hidden, so the first toggle shows the list.
            DisableAllMoves();
        }

        private void OnEnable()
        {
            // The event names are fixed strings, so senders must use exactly the same text.
            EventsManager.StartListening(RHINO_TRANSFORMED_EVENT, OnRhinoTransformed);
            EventsManager.StartListening(MOVES_UNLOCKED_EVENT, OnMovesUnlocked);
        }

        private void OnDisable()
        {
            EventsManager.StopListening(RHINO_TRANSFORMED_EVENT, OnRhinoTransformed);
            EventsManager.StopListening(MOVES_UNLOCKED_EVENT, OnMovesUnlocked);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Loading the flags is deferred in LateGetGlobalData; a toggle before it finishes uses
            // the flags as they stand at that moment.
            StartCoroutine(LateGetGlobalData());
        }

        // Update is called once per frame
        void Update()
        {
            var movesListInput = _targetPlayer.getInputDown(InputManager.InputAction.MovesList);
            if (movesListInput)
            {
                ToggleMoves();
            }
        }

        private void DisableAllMoves()
        {
            background.enabled = false;
            // All three groups are hidden, not only the active one, because a flag change can
            // switch the active group and the old one would otherwise stay visible.
            foreach (Transform commandChild in rhinoNormalCommandsParent.transform)
            {
                var tmp = commandChild.GetComponent<TextMeshProUGUI>();
                if (tmp == null)
                    continue;
                
                tmp.enabled = false;
            }
            foreach (Transform commandChild in rhinoTransformedCommandsParent.transform)
            {
                var tmp = commandChild.GetComponent<TextMeshProUGUI>();
                if (tmp == null)
                    continue;
                
                tmp.enabled = false;
            }
            foreach (Transform commandChild in rhinoSpecialMovesCommandsParent.transform)
            {
                var tmp = commandChild.GetComponent<TextMeshProUGUI>();
                if (tmp == null)
                    continue;
                
                tmp.enabled = false;
            }
        }

        /// <summary>
        /// Sets the background and the chosen group to the same shown state, whereas ToggleMoves
        /// inverts each label separately.
        /// </summary>
        private void EnableMoves(bool enable)
        {
            background.enabled = enable;
            Transform toSearch = rhinoNormalCommandsParent.transform;
            if (!_rhinoTransformed && !_rhinoMoves)
            {
                toSearch = rhinoNormalCommandsParent.transform;
            } else if (_rhinoTransformed && !_rhinoMoves)
            {
                toSearch = rhinoTransformedCommandsParent.transform;
            } else if (_rhinoTransformed && _rhinoMoves)
            {
                toSearch = rhinoSpecialMovesCommandsParent.transform;
            }

            foreach (Transform commandChild in toSearch)
            {
                var tmp = commandChild.GetComponent<TextMeshProUGUI>();
                if (tmp == null)
                    continue;
                
                tmp.enabled = enable;
            }
        }
        
        private void ToggleMoves()
        {
            background.enabled = !background.enabled;
            Transform toSearch = rhinoNormalCommandsParent.transform;
            // Neither flag gives the normal group, transformed alone the transformed group, and
            // both the special group; unlocked without transformed keeps the normal default.
            if (!_rhinoTransformed && !_rhinoMoves)
            {
                toSearch = rhinoNormalCommandsParent.transform;
            } else if (_rhinoTransformed && !_rhinoMoves)
            {
                toSearch = rhinoTransformedCommandsParent.transform;
            } else if (_rhinoTransformed && _rhinoMoves)
            {
                toSearch = rhinoSpecialMovesCommandsParent.transform;
            }

            foreach (Transform commandChild in toSearch)
            {
                var tmp = commandChild.GetComponent<TextMeshProUGUI>();
                if (tmp == null)
                    continue;
                
                // Each label is inverted on its own, so labels and background agree only if they
                // started in the same state, which DisableAllMoves restores after every flag
                // change.
                tmp.enabled = !tmp.enabled;
            }
        }

        private void OnRhinoTransformed()
        {
            // Everything is hidden, so the list has to be toggled again to show the newly chosen
            // group.
            _rhinoTransformed = true;
            DisableAllMoves();
        }
        
        private void OnMovesUnlocked()
        {
            _rhinoMoves = true;
            DisableAllMoves();
        }

        private IEnumerator LateGetGlobalData()
        {
            // If no GlobalDataManager was found, both flags keep whatever values they already
            // have.
            yield return new WaitForSeconds(0.2f);
            if (_gdm != null)
            {
                _rhinoTransformed = _gdm.rhinoTransformed;
                _rhinoMoves = _gdm.rhinoAllSpecialMovesUnlocked;
            }
        }
    }
}
