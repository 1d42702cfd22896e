/*
 * Glides the arrow object toward a target position at a constant speed in units per second.
 * SetPosition changes the target. Start sets the first target to this object's own position, not
 * to the arrow's position.
 */
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class SettingsMenuArrowCtrl : MonoBehaviour
    {
        public GameObject arrow;

        private Vector3 _targetPosition;
        public float speed = 4f;
        
        void Start()
        {
            _targetPosition = transform.position;
        }

        void Update()
        {
            // MoveTowards never overshoots. At speed 4 and 60 frames per second the arrow moves
            // about 0.067 units per frame.
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, _targetPosition, speed * Time.deltaTime);
        }

        public void SetPosition(Vector3 position)
        {
            _targetPosition = position;
            Debug.Log("target: " + _targetPosition);
        }

    }
}
