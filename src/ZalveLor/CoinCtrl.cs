/*
 * A collectible coin that gives one coin to the Rhino character, either on sensor contact or by
 * flying to the nearest Rhino once it is within 3 units. Coins that are not spawned by enemies
 * record their pickup in the save under an identifier built from the object name, and are
 * destroyed in Awake if already recorded. GiveCoin checks and sets _pickedUp first, so each coin
 * pays out at most once even if both paths fire.
 */
using System.Linq;
using ZalveLor.SaveGame;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class CoinCtrl : LootItemCtrl
    {
        public enum CoinPickupMode
        {
            ManualPickup,
            AutoPickup,
        }

        public CoinPickupMode mode;
        public bool SpawnedByEnemy { get; set; }
        
        PlayerSensor _sensor;
        bool _pickedUp;
        PlayerController _target;
        Rigidbody _rb;
        bool _canTravel;
        bool _canTravelSet;

        void Awake()
        {
            if (!SpawnedByEnemy)
            {
                _pickedUp = SaveGameManager.LoadStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(this.gameObject.name), false, string.Empty);
            }
            if (_pickedUp)
            {
                // Destroy is deferred, so the rest of Awake still runs on an already-collected
                // coin.
                Destroy(gameObject);
            }
            _sensor = GetComponent<PlayerSensor>();
            // The target is chosen once here; the coin never looks for a different Rhino later.
            _target = Utilities.GetClosestCharacter(this.gameObject, PlayerController.Character.Rhino);
            _rb = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Called by name through SendMessage once the loot delay ends. It turns gravity on and
        /// sets a light drag so the spawned coin falls.
        /// </summary>
        void OnLootSpawned()
        {
            _rb.useGravity = true;
            _rb.drag = 0.2f;  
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

        void Update()
        {
            if (_canTravel)
            {
                // The velocity starts at zero every frame, so SmoothDamp keeps no momentum between
                // frames and each step depends only on the current gap and deltaTime.
                Vector3 velocity = Vector3.zero;
                transform.position = Vector3.SmoothDamp(transform.position, _target.transform.position, ref velocity, 0.05f);
            }
        
            // With no Rhino found in Awake, the coin never travels or collects itself; only sensor
            // pickup remains.
            if (_target == null) return;
            // This one-time switch turns gravity off and disables only the solid colliders so the
            // coin can pass through geometry toward the player. Trigger colliders stay on. It does
            // not check pickable.
            if (Vector3.Distance(transform.position, _target.transform.position) < 3f && !_canTravelSet)
            {
                _canTravelSet = true;
                _rb.useGravity = false;
                var cols = GetComponentsInChildren<Collider>().Where(c => !c.isTrigger);
                foreach (var c in cols)
                {
                    c.enabled = false;
                }

                _canTravel = true;
            }
            // For example, at 2.9 units the coin starts homing, and it pays out on the first frame
            // it is under 0.5 units away.
            if (Vector3.Distance(transform.position, _target.transform.position) < 0.5f)
            {
                GiveCoin(_target);
            }
        }

        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // pickable gates only the sensor path; the proximity path in Update ignores it.
            if (pickable == false) return;
            if (e.player.character == PlayerController.Character.Rhino)
            {
                GiveCoin(e.player);
            }
        }

        void GiveCoin(PlayerController p)
        {
            if (_pickedUp) return;
            _pickedUp = true;
            p.AddCoins(1, true);
            if (!SpawnedByEnemy)
            {
                SaveGameManager.SaveStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(this.gameObject.name), true, string.Empty);
            }
            Destroy(gameObject);
        }
    }
}
