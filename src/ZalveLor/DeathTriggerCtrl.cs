/*
 * Kills the players that the attached PlayerSensor reports by setting their life to zero. It kills
 * every player, or only those whose character is listed in killableCharacters. The handler is
 * subscribed while the component is enabled and removed when it is disabled.
 */
using System;
using System.Linq;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class DeathTriggerCtrl : BaseBehaviour
    {
        public bool killsEveryone;
        public PlayerController.Character[] killableCharacters;
        public string reactionName;

        private PlayerSensor _ps;

        private void Awake()
        {
            _ps = GetComponent<PlayerSensor>();

        }

        private void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // When killsEveryone is set, the check short-circuits and killableCharacters is never
            // read.
            if (killsEveryone || killableCharacters.Contains(e.player.character))
            {
                // Setting life to zero raises Death through the life setter, so Death handlers
                // already see the player as dead.
                e.player.life = 0.0f;
            }
        }
    }

}
