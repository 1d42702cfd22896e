/*
 * Every frame, places this object at the main player's position plus offset, but only while
 * exactly one player is in the game.
 */
using UnityEngine;

namespace ZalveLor
{
    public class AudioListenerCtrl : BaseBehaviour
    {
        public Vector3 offset;

        private PlayersManager _pm;

        private void Awake()
        {
            _pm = FindObjectOfType<PlayersManager>();
        }

        private void Update()
        {
            if (_pm.GetPlayersInGame() != 1) return;

            transform.position = _pm.MainPlayer.transform.position + offset;
        }
    }
}
