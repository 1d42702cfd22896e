/*
 * Carries players on a platform by reparenting them while they are inside its trigger. On
 * PlayerFound the player's current parent is remembered per player and the player is moved under
 * the platform's parent. On PlayerLost the remembered parent is restored and the entry is dropped.
 * Slime and Environment characters are skipped both ways.
 */
using System.Collections.Generic;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider), typeof(PlayerSensor))]
    public class MovingPlatformCtrl : BaseBehaviour
    {
        private PlayerSensor _ps;

        private Collider _collider;

        private Transform _currentParent;

        private Dictionary<PlayerController, Transform> _parentHistory;

        private void Awake()
        {
            _parentHistory = new Dictionary<PlayerController, Transform>();
            _ps = GetComponent<PlayerSensor>();
            _collider = GetComponent<Collider>();
        }

        private void OnEnable()
        {
            // The collider is forced to be a trigger each time the component is enabled, whatever
            // the inspector setting.
            _collider.isTrigger = true;

            _ps.PlayerFound += OnPlayerFound;
            _ps.PlayerLost += OnPlayerLost;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
            _ps.PlayerLost -= OnPlayerLost;
        }

        private bool IsValidEntity(Collider other)
        {
            var player = other.GetComponent<PlayerController>();

            if (player == null)
                return false;

            if (player.character == PlayerController.Character.Slime || player.character == PlayerController.Character.Environment)
                return false;

            return true;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Environment || e.player.character == PlayerController.Character.Slime)
                return;
            // Dictionary.Add throws if the same player is found twice without being lost in
            // between.
            _parentHistory.Add(e.player, e.player.transform.parent);
            e.player.transform.SetParent(transform.parent);
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == PlayerController.Character.Environment || e.player.character == PlayerController.Character.Slime)
                return;
            // The indexer throws if OnPlayerFound never recorded this player.
            Transform oldParent = _parentHistory[e.player];
            e.player.transform.SetParent(oldParent);
            _parentHistory.Remove(e.player);
        }
    }
}
