/*
 * Carries a player of an allowed character from where it entered this trigger to endPoint along a
 * chosen curve. On entry the player is parented under this object, every object in
 * toActivateOnEnter is switched on, its rigidbody velocity is zeroed and it can be made kinematic,
 * then a coroutine moves it. On exit the player goes back under the parent it had on entry, and
 * the stored player and parent are cleared. _player and _startPosition are set by the trigger
 * callbacks and read by the coroutine.
 */
using System.Linq;
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class PlayerTeleporterCtrl : BaseBehaviour
    {
        public PlayerController.Character[] allowedCharacters;
        public Curves.CurveType movementCurve;
        public float movementDuration;
        public Transform endPoint;
        public bool setKinematic;
        public GameObject[] toActivateOnEnter;

        private PlayerController _player;
        private Coroutine _playerMover;
        private Transform _currentParent;
        private Vector3 _startPosition = Vector3.zero;

        private void OnTriggerEnter(Collider other)
        {
            PlayerController p = other.gameObject.GetComponent<PlayerController>();
            if (p == null) return;
            // An empty allowedCharacters array rejects every player.
            if (!allowedCharacters.Contains(p.character)) return;

            _player = p;
            // The start position and the old parent are saved before SetParent runs, so the slide
            // begins where the player was and the exit can put back the parent it had before.
            _startPosition = _player.transform.position;
            _currentParent = _player.transform.parent;
            _player.transform.SetParent(transform);

            foreach (GameObject o in toActivateOnEnter)
            {
                o.SetActive(true);
            }

            if (p.rigidbody != null)
            {
                if (setKinematic)
                {
                    p.rigidbody.isKinematic = true;
                }

                // Zeroing the velocity stops physics from fighting the scripted movement during
                // the slide.
                p.rigidbody.velocity = Vector3.zero;
            }

            _playerMover = StartCoroutine(MoveTrashBin());
        }

        private void OnTriggerExit(Collider other)
        {
            PlayerController p = other.gameObject.GetComponent<PlayerController>();
            if (p == null) return;
            if (!allowedCharacters.Contains(p.character)) return;
            
            // This uses the player stored on entry, not the collider that is leaving.
            _player.transform.SetParent(_currentParent);

            _currentParent = null;
            _player = null;
        }

        private System.Collections.IEnumerator MoveTrashBin()
        {
            // The player is kept here because leaving the trigger on the way clears _player.
            var player = _player;
            // endPoint.position is read on every step, so a moving endPoint is followed.
            // Vector3.Lerp clamps f to 0..1, so f = 0.5 puts the player halfway between the entry
            // point and endPoint.
            yield return Curves.Animate(0, movementDuration, Curves.GetCurve(movementCurve), f => player.transform.position = Vector3.Lerp(_startPosition, endPoint.position, f));
            _playerMover = null;
        }
    }
}
