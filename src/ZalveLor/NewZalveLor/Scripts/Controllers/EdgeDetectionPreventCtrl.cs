/*
 * Sets the host's EdgeDetectionCtrl.preventEdgeDetection while the host is inside the sibling
 * PlayerSensor's area and clears it when the host leaves. Other characters, and hosts without an
 * EdgeDetectionCtrl, are ignored.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    [RequireComponent(typeof(PlayerSensor))]
    public class EdgeDetectionPreventCtrl : BaseBehaviour
    {
        private PlayerSensor _ps;

        void Awake()
        {
            _ps = GetComponent<PlayerSensor>();
        }

        void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
            _ps.PlayerLost += OnPlayerLost;
        }

        void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
            _ps.PlayerLost -= OnPlayerLost;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Host)
                return;


            if (e.player.EdgeDetectionCtrl != null)
            {
                e.player.EdgeDetectionCtrl.preventEdgeDetection = true;
            }
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            // Exit handling lives in ProcessPlayerLost, which takes the player directly.
            ProcessPlayerLost(e.player);
        }

        private void ProcessPlayerLost(PlayerController p)
        {
            if (p.character != PlayerController.Character.Host)
                return;

            if (p.EdgeDetectionCtrl != null)
            {
                // Clears the flag outright, so with two overlapping zones, leaving either one
                // re-enables edge detection while the host is still in the other.
                p.EdgeDetectionCtrl.preventEdgeDetection = false;
            }
        }
    }
}
