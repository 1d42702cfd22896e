/*
 * Sets and saves Steam achievements from a fixed set of identifiers. A caller passes an enum
 * member, and its name text goes to Steam as the achievement key. Stats are stored at once after
 * each set. No state is kept between calls.
 */
using UnityEngine;

namespace ZalveLor {
    public class GenericAchievementsManager {
        /// <summary>
        /// Member names are sent as the Steam API names through ToString, so renaming a member
        /// changes which achievement gets set.
        /// </summary>
        public enum Achievement {
            ACH_FINISHER_FLESH_ZOMBIE,
            ACH_FINISHER_SHEEP,
            ACH_FINISHER_RAT,
            ACH_FINISHER_BRIX,
            ACH_UNLOCK_SPECIAL_MOVES,
            ACH_GAME_STARTED,
            ACH_GAME_ENDED,
            ACH_KILL_ENEMY_ON_SAW,
            ACH_DIE_UNDER_PRESS,
            ACH_DISCOVER_CROSSROAD,
            ACH_IGOR_DEFEATED,
            ACH_30_HITS_COMBO,
            ACH_70_HITS_COMBO,
            ACH_100_HITS_COMBO,
            ACH_KILL_ENEMY_WITH_PRESS,
            ACH_SURVIVE_JUNKIE,
            ACH_PRESS_TRASH_BIN,
            ACH_DO_BARREL_RUN,
            ACH_DO_FULL_STOMP_COMBO,
            ACH_DO_FULL_KICK_COMBO,
            ACH_MEET_BULLOCKS,
            ACH_FIND_SECRET_AREA_STRIP_ROAD,
            ACH_KILL_WITH_SHOTGUN,
            ACH_SHEEP_DECAPITATION,
            ACH_GET_ALL_TORTELLINI
        }

        /// <summary>
        /// Sets the Steam achievement of the same name and stores it; callers such as the
        /// crossroad manager call it on every enable.
        /// </summary>
        public static void UnlockAchievement(Achievement ach) {
            Steamworks.SteamUserStats.SetAchievement(ach.ToString());
            Steamworks.SteamUserStats.StoreStats();
        }
    }
}
