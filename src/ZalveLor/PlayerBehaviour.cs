/*
 * The PlayerCtrl property finds the PlayerController on this object or its parents the first time
 * it is used, and caches it.
 */
using UnityEngine;

namespace ZalveLor
{
    public class PlayerBehaviour : BaseBehaviour
    {
        private PlayerController _playerCtrl;

        public PlayerController PlayerCtrl
        {
            get
            {
                // Unity's overloaded null check also redoes the lookup if the cached controller
                // was destroyed.
                if (_playerCtrl == null)
                {
                    _playerCtrl = GetComponentInParent<PlayerController>();
                }

                return _playerCtrl;
            }
        }
    }
}
