/*
 * Declares an empty component type with no members of its own.
 */
using UnityEngine;

namespace ZalveLor
{
	public class UIObjectiveBarCtrl : MonoBehaviour
	{
	}
}
