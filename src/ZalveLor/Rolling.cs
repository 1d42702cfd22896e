/*
 * Holds a roll's generic axis and direction as component data; isRolling treats any Rolling
 * component on the player as an active roll.
 */
using UnityEngine;

namespace ZalveLor
{
    public class Rolling : MonoBehaviour
    {
		public RollCtrl.RollGenericType rollType = RollCtrl.RollGenericType.Horizontal;
		public Vector3 direction = Vector3.zero;


		private static bool isRolling(PlayerController player)
        {
			return player.GetComponent<Rolling>() != null;
        }
    }
}
