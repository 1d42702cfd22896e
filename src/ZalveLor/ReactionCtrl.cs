/*
 * Finds and stores the PlayerController on this object or its parents in Awake.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ReactionCtrl : MonoBehaviour
    {
        public bool debug;

        private PlayerController _playerCtrl;

        private void Awake()
        {
            _playerCtrl = GetComponentInParent<PlayerController>();
        }
    }
}
