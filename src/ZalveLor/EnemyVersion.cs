/*
 * Asset holding one enemy variant's name, material, skin, colour, blocked combo names and
 * available tutorial names, created from the editor menu.
 */
using System;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewEnemyVersion", menuName = "ZalveLor/Enemies/Versions/Enemy Version")]
    public class EnemyVersion : ScriptableObject
    {
        public string versionName;
        public Material enemyMaterial;
        public string enemySkin;
        public Color color;
        public ComboSequenceManager.ComboName[] blockedCombos;
        public string[] availableTutorials;
    }
}
