/*
 * On every enable, marks the crossroad as discovered by firing an event and unlocking its
 * achievement. In Start, shows or hides the entry platform from the saved destroyed flag.
 */
using UnityEngine;

namespace ZalveLor.SaveGame {
    public class CrossRoadDataManager : BaseBehaviour {

        [Header("Entry Platform")]
        public bool entryPlatformDestroyed;
        public GameObject entryPlatformRef;

        void OnEnable() {
            EventsManager.TriggerEvent("CrossRoadDiscovered");
            GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_DISCOVER_CROSSROAD);
        }

        void Start() {
            entryPlatformDestroyed =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.CR_Platform_Top_Destroyed, false);
            // Both branches set the platform's state explicitly, so its scene default never
            // decides it.
            if (entryPlatformDestroyed) {
                entryPlatformRef.SetActive(false);
            }
            else {
                entryPlatformRef.SetActive(true);
            }
        }
    }
}
