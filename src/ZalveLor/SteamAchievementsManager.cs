/*
 * Holds the string keys used for Steam user stat events. The combo tracker, for example, passes
 * the 30, 70 and 100 hit names to EventsManager.TriggerEvent.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{
    public class SteamAchievementsManager : BaseBehaviour
    {
        /// <summary>
        /// Callers share these constants so the spelling is defined once. Changing a value changes
        /// the key raised through EventsManager, so listeners keyed on the old string stop
        /// matching.
        /// </summary>
        public static class SteamUserStatsNames
        {
            public const string BULLOCKS_MET = "BullocksMet";
            public const string GAME_ENDED = "GameEnded";
            public const string GAME_STARTED = "GameStarted";
            public const string IGOR_DEFEATED = "IgorDefeated";
            public const string SHEEP_DECAPITATED = "SheepDecapitated";
            public const string SURVIVED_JUNKIE = "SurvivedJunkie";
            public const string ALL_TORTELLINI_GET = "AllTortelliniGet";
            public const string BARREL_RUN_DONE = "BarrelRunDone";
            public const string CROSS_ROAD_DISCOVERED = "CrossRoadDiscovered";
            /// <summary>
            /// The constant's name and its value differ. The string, not the name, is what callers
            /// pass on.
            /// </summary>
            public const string DIED_UNDER_PRESS = "PlayerKilledByPress";
            public const string FINISHER_BRIX_DONE = "FinisherBrixDone";
            public const string FINISHER_RAT_DONE = "FinisherRatDone";
            public const string FINISHER_SHEEP_DONE = "FinisherSheepDone";
            public const string SPECIAL_MOVES_UNLOCKED = "SpecialMovesUnlocked";
            public const string TRASH_BIN_PRESSED = "TrashBinPressed";
            public const string COMBO_30_HITS_DONE = "30HitsComboDone";
            public const string COMBO_70_HITS_DONE = "70HitsComboDone";
            public const string COMBO_100_HITS_DONE = "100HitsComboDone";
            public const string ENEMY_KILLED_BY_PRESS = "EnemyKilledByPress";
            public const string ENEMY_KILLED_BY_SAW = "EnemyKilledBySaw";
            public const string ENEMY_KILLED_BY_SHOTGUN = "EnemyKilledByShotgun";
            public const string FINISHER_FLESH_ZOMBIE_DONE = "FinisherFleshZombieDone";
            public const string FULL_KICK_COMBO_DONE = "FullKickComboDone";
            public const string FULL_STOMP_COMBO_DONE = "FullStompComboDone";
            public const string SECRET_LINK_ROAD_FOUND = "SecretLinkRoadFound";
        }
    }
}
