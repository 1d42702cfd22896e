/*
 * A bottle pickup that waits for the Rhino character to touch it while pickable. It then records
 * the pickup in the save under an identifier built from its object name, hands itself to the
 * player's HealCtrl and destroys itself. Bottles already recorded are destroyed in Awake, and
 * wineMesh is shown only for full bottles.
 */
using ZalveLor.SaveGame;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class LifeBottleCtrl : LootItemCtrl
    {
        public GameObject wineMesh;
        public bool isEmpty;
        
        PlayerSensor _sensor;
        bool _pickedUp;

        void Awake()
        {
            _pickedUp = SaveGameManager.LoadStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(this.gameObject.name), false, string.Empty);
            if (_pickedUp)
            {
                Destroy(gameObject);
            }
            _sensor = GetComponent<PlayerSensor>();
            // The wine mesh shows whether the bottle is full, based on the isEmpty value it has at
            // Awake.
            wineMesh.SetActive(!isEmpty);
        }

        void OnEnable()
        {
            _sensor.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            if (_pickedUp) return;
            _sensor.PlayerFound -= OnPlayerFound;
        }

        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino || pickable == false) return;
            // The pickup is saved before the bottle is added, then the object is destroyed at the
            // end of the frame.
            SaveGameManager.SaveStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(this.gameObject.name), true, string.Empty);
            e.player.HealCtrl.AddBottle(this, true);
            Destroy(gameObject);
        }
    }
}
