/*
 * Shows an on-screen input prompt while the Rhino character is inside this object's player sensor.
 * When the player enters, it instantiates the prompt prefab under the UIManager's transform,
 * anchors it to the spawn point (or to this transform) with an offset, and shows it. When the
 * player leaves, or the component is disabled, it destroys the prompt.
 */
using ZalveLor.SaveGame;
using ZalveLor.Sensors;
using ZenroNix.UI;
using UnityEngine;

namespace ZalveLor
{
    public class InputPromptSensorCtrl : BaseBehaviour
    {
        public string inputAction;
        public GameObject UIPromptPrefab;
        public Transform spawnPoint;
        public Vector3 spawnPointOffset;

        PlayerSensor _sensor;
        DatabaseManager _db;
        Sprite _inputSprite;
        UIInputActionCtrl _inputInstance;
        UIManager _uiMgr;
        
        void Awake()
        {
            // There is no RequireComponent here, so a PlayerSensor has to be added to the same
            // object by hand; OnEnable dereferences it.
            _sensor = GetComponent<PlayerSensor>();
            _uiMgr = FindObjectOfType<UIManager>();
        }
    
        void OnEnable()
        {
            _sensor.PlayerFound += OnPlayerFound;
            _sensor.PlayerLost += OnPlayerLost;
        }

        void OnDisable()
        {
            _sensor.PlayerFound -= OnPlayerFound;
            _sensor.PlayerLost -= OnPlayerLost;
            // Destroying the prompt here keeps it from staying on screen after the sensor stops
            // reporting.
            if (_inputInstance != null)
            {
                Destroy(_inputInstance.gameObject);
                _inputInstance = null;
            }
        }

        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Rhino && UIPromptPrefab != null)
            {
                // Without a UIManager in the scene, no prompt is created at all.
                if (_uiMgr)
                {
                    GameObject input = Instantiate(UIPromptPrefab);
                    // worldPositionStays is false, so the prompt keeps its prefab-local layout
                    // relative to the UI root instead of its world placement.
                    input.transform.SetParent(_uiMgr.transform, false);
                    _inputInstance = input.GetComponent<UIInputActionCtrl>();
                    // Falls back to this object's own transform when no spawn point is assigned.
                    _inputInstance.worldRef = spawnPoint == null ? this.gameObject.transform : spawnPoint;
                    _inputInstance.worldRefOffset = spawnPointOffset;
                    if (_inputInstance)
                    {
                        _inputInstance.Show(true);
                    }
                }
            }
        }

        void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Rhino && _inputInstance != null)
            {
                if (_inputInstance)
                {
                    _inputInstance.Show(true);
                }
                Destroy(_inputInstance.gameObject);
                _inputInstance = null;
            }
        }
    }
}
