/*
 * Parents a player of an allowed character to this transform while it is inside the trigger, so
 * the player moves with this object. On exit the player goes back to its saved parent. Only one
 * saved parent is held: it is set on entry and cleared on exit.
 */
using UnityEngine;
using System.Linq;

namespace ZalveLor
{
    public class ReferenceSystemChangeCtrl : BaseBehaviour
    {
        public PlayerController.Character[] allowedCharacters;
        
        private Transform _oldParent;

        private void OnTriggerEnter(Collider other)
        {
            PlayerController p = other.gameObject.GetComponent<PlayerController>();
            if (p == null) return;
            // An empty allowedCharacters array ignores every player.
            if (!allowedCharacters.Contains(p.character)) return;

            // The parent is saved before SetParent replaces it, so the exit can restore it.
            _oldParent = p.transform.parent;
            p.transform.SetParent(transform);
        }

        private void OnTriggerExit(Collider other)
        {
            PlayerController p = other.gameObject.GetComponent<PlayerController>();
            if (p == null) return;
            if (!allowedCharacters.Contains(p.character)) return;

            p.transform.SetParent(_oldParent);
            _oldParent = null;
        }
    }
}
