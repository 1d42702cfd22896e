/*
 * Declares SpawnManager, a BaseBehaviour with no members of its own.
 */
using UnityEngine;
using ZalveLor;

namespace ZalveLor
{
	public class SpawnManager : BaseBehaviour
	{
	}
}
