/*
 * Pickup that grants the shotgun when the Rhino character touches its PlayerSensor, ignoring every
 * other character. It unlocks the weapon on the player, shows the HUD magazine indicator, saves
 * the unlocked flag through PlayerHUDCtrl and then destroys itself after two end-of-frame waits.
 */
using System.Collections;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.Pickups
{
    [RequireComponent(typeof(PlayerSensor))]
    public class ShotgunPickupCtrl : BaseBehaviour
    {
        private PlayerSensor _ps;
        private PlayerHUDCtrl _playerHud;
    
        private void Awake()
        {
            _ps = GetComponent<PlayerSensor>();
        }

        private void OnEnable()
        {
            _playerHud = FindObjectOfType<PlayerHUDCtrl>();
            _ps.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }
            
            e.player.UnlockShotgun();
            // The HUD looked up in OnEnable may not have existed yet, so it is searched for again
            // here.
            if (_playerHud == null)
            {
                _playerHud = FindObjectOfType<PlayerHUDCtrl>();
            }

            _playerHud.magazineIndicator.SetActive(true);
            _playerHud.SaveShotgunUnlockedId();
            // Destruction is deferred two frame ends instead of happening inside the sensor
            // callback.
            StartCoroutine(LateDestroyObject());
        }

        private IEnumerator LateDestroyObject()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Destroy(gameObject);
        }
    }
}
