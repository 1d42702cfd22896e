/*
 * Asset listing combo achievement tiers, each with a move threshold, a phrase and its own popup,
 * beside one shared base popup.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    [Serializable]
    public class ComboAchievement
    {
        public int movesRequired;

        /// <summary>
        /// Unity does not serialize it, since it is an auto-property rather than a field.
        /// </summary>
        public int Reached { get; set; }

        public string phrase;

        public GameObject specialOverridePopup;

    }

    [CreateAssetMenu(menuName = "ZalveLor/Combo System/Combo Achievement Collection", fileName = "ComboAchievementCollection")]
    public class ComboAchievementCollection : ScriptableObject
    {
        public GameObject specialBasePopup;
        public ComboAchievement[] achievements;
    }
}
