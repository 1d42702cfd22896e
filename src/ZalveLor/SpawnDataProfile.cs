/*
 * Asset wrapping one SpawnData value so it can be created and shared.
 */
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/Pooling/Spawn Data Profile", fileName = "NewSpawnDataProfile")]
	public class SpawnDataProfile : ScriptableObject
	{
		public SpawnData spawnData;
	}
}
