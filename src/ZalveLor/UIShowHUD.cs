/*
 * Shows or hides the HUD once on entry through the scene's GameUIGroupCtrl, and does nothing if
 * there is none.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class UIShowHUD : FsmStateAction
    {
        public FsmBool show;

        private GameUIGroupCtrl _groupUI;

        public override void OnEnter()
        {
            _groupUI = UnityEngine.Object.FindObjectOfType<GameUIGroupCtrl>();
            if (_groupUI) { _groupUI.ShowHUD(show.Value); }
        }
    }

}
