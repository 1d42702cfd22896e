/*
 * On each enable, raises the "SurvivedJunkie" event with a null payload and unlocks the
 * ACH_SURVIVE_JUNKIE achievement.
 */
using ZalveLor;
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.SaveGame {
    public class VivianShackDataManager : BaseBehaviour {
        private void OnEnable() {
            EventsManager.TriggerEvent("SurvivedJunkie", null);
            GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_SURVIVE_JUNKIE);
        }
    }
}
