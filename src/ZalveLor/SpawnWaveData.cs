/*
 * Asset that pairs an array of SpawnWavesManager waves with the save-game identifiers stored in
 * saveIdentifiersEnd.
 */
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Spawn Waves/Spawn Waves", fileName = "NewSpawnWave")]
    public class SpawnWaveData : ScriptableObject
    {
        [Header("Waves")]
        public SpawnWavesManager.SpawnWave[] waves;

        [Header("Save Game")]
        public SaveGameIdentifier[] saveIdentifiersEnd;
    }
}
