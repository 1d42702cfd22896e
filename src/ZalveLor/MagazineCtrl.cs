/*
 * Ammo pickup that gives 1 to 3 shotgun bullets to a player entering its PlayerSensor, provided
 * every pick-up condition passes. A saved flag keyed on the GameObject's name records the pickup,
 * so Awake destroys magazines that were already collected. The same count decides how many bullet
 * models are shown, and the object spins around its own up axis every frame.
 */
using ZalveLor.Sensors;
using System;
using System.Linq;
using ZalveLor.Conditions;
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class MagazineCtrl : BaseBehaviour
    {
        [Range(1, 3)]
        public int bullets;
        public GameObject[] bulletModels;
        public float rotationRate;
        public SensePlayerCondition[] pickUpConditions;
        public AudioClip pickUpSound;

        private PlayerSensor _playerSensor;
        private bool _pickedUp;

        private void Reset()
        {
            bullets = 1;
        }

        private void Awake()
        {
            _pickedUp = SaveGameManager.LoadStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(this.gameObject.name), false);
            if (_pickedUp)
            {
                Destroy(gameObject);
            }

            _playerSensor = GetComponent<PlayerSensor>();

            // Range only limits the inspector slider, so the value is clamped again; bullets = 5
            // becomes 3 and shows three models.
            bullets = Mathf.Clamp(bullets, 1, 3);
            foreach (GameObject bullet in bulletModels)
            {
                bullet.SetActive(false);

            }
            // Shows only the first bullets models; with bullets = 2 and four models, indices 0 and
            // 1 are activated.
            for (int i = 0; i < bulletModels.Length ; i++)
            {
                if (i >= bullets) break;
                bulletModels[i].SetActive(true);
            }
        }

        private void OnEnable()
        {
            _playerSensor.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            if (_pickedUp) return;
            _playerSensor.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (ConditionsVerified(e.player))
            {
                e.player.AddShotgunBullets(bullets);
                SaveGameManager.SaveStringIdentifier(Utilities.SaveGame.GetBase64PickupIdentifier(gameObject.name), true);
                Destroy(gameObject);
            }
        }

        private bool ConditionsVerified(PlayerController player)
        {
            // All returns true for an empty array, so with no conditions any sensed player picks
            // it up.
            return pickUpConditions.All(c => c.Check(null, player));
        }

        private void Update()
        {
            transform.RotateAround(transform.position, transform.up, rotationRate * Time.deltaTime);
        }
    }
}
