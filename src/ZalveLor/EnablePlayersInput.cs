/*
 * Switches players' input on or off through the scene's PlayersManager on entry. With resetOnExit,
 * it restores the state it found there when the state is left.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class EnablePlayersInput : FsmStateAction
    {
        public FsmBool enable;
        public FsmBool resetOnExit;

        private PlayersManager _pm;

        /// <summary>
        /// Read before the change in OnEnter, so OnExit puts back whatever was active before, not
        /// simply the opposite of enable.
        /// </summary>
        private bool _cachedEnabled;

        public override void OnEnter()
        {
            _pm = Object.FindObjectOfType<PlayersManager>();
            if (_pm)
            {
                _cachedEnabled = _pm.PlayersInputEnabled();
                _pm.EnablePlayersInput(enable.Value);
            }
        }

        public override void OnExit()
        {
            if (resetOnExit.Value && _pm)
            {
                _pm.EnablePlayersInput(_cachedEnabled);
            }
        }

    }

}
