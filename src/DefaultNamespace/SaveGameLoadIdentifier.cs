/*
 * Loads the value saved under a SaveGameIdentifier into a PlayMaker variable of any type.
 * SaveGameManager turns the identifier into its string key, and the variable's real type chooses
 * how the data is read.
 */
using ZalveLor.SaveGame;

namespace DefaultNamespace
{
    [HutongGames.PlayMaker.ActionCategory("ZalveLor/Save Game")]
    public class SaveGameLoadIdentifier : HutongGames.PlayMaker.FsmStateAction
    {
        public SaveGameIdentifier id;
        public HutongGames.PlayMaker.FsmVar defaultValue;

        public override void OnEnter()
        {
            defaultValue.UpdateValue(); // ensure type information is up to date

            // special case load-into for object references (eg, Unity assets)
            if (defaultValue.RealType.IsSubclassOf(typeof(UnityEngine.Object)) &&
                !defaultValue.IsNone && defaultValue.objectReference != null)
            {
                // Here the saved data is written into the object the variable already references,
                // so the variable keeps the same instance; every other case replaces the
                // variable's value with a newly loaded one of its real type.
                BayatGames.SaveGamePro.SaveGame.LoadInto(SaveGameManager.GetStringIdentifier(id), defaultValue.GetValue());
            }
            else
            {
                // otherwise use generic
                defaultValue.SetValue(BayatGames.SaveGamePro.SaveGame.Load(SaveGameManager.GetStringIdentifier(id), defaultValue.RealType));
            }

            Finish();
        }
    }
}
