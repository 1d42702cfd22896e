/*
 * Unlocks the selected achievement through the static GenericAchievementsManager.UnlockAchievement
 * call on state entry, then finishes at once.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;



namespace ZalveLor
{
    public class UnlockGenericAchievement : FsmStateAction
    {
        public GenericAchievementsManager.Achievement achievement;
        private GenericAchievementsManager _sm;

        public UnlockGenericAchievement()
        { }

        public override void OnEnter()
        {
            GenericAchievementsManager.UnlockAchievement(achievement);
            Finish();
        }
    }
}
