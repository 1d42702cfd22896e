/*
 * Gives a character that has a PlayerController an integer id set in the inspector.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerController))]
    public class PlayableCharacterCtrl : PlayerBehaviour
    {
        public int id;
    }
}
