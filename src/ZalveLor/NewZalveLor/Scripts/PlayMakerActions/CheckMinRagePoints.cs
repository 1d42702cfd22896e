/*
 * Once on enter, fires ifGreater when the player's ComboController rageLevel is at least minValue
 * and ifNot otherwise. In any scene whose name contains "Test" it fires ifGreater without
 * checking. With no ComboController it logs an error and finishes without an event.
 */
using ZalveLor;
using HutongGames.PlayMaker;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
    public class CheckMinRagePoints : PlayerStateAction
    {
        public FsmFloat minValue;
        public FsmEvent ifGreater;
        public FsmEvent ifNot;

        private ComboController _comboController;

        public override void OnEnter()
        {
            //For now: if we are in a test level we don't need this logic
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Test"))
            {
                Fsm.Event(ifGreater);
                return;
            }
            _comboController = playerCtrl.GetComponentInChildren<ComboController>();
            if (_comboController == null)
            {
                UnityEngine.Debug.LogError(LogTag + "There is no ComboController on player: " + playerCtrl.name);
                Finish();
                return;
            }
            // Equality passes: rage 3 with a minimum of 3 fires ifGreater.
            Fsm.Event(_comboController.rageLevel >= minValue.Value ? ifGreater : ifNot);
        }
    }
}
