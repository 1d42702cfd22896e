/*
 * On every enable, shows the border key on the scene's PlayerHUDCtrl and tells the scene's
 * BorderKeyObtainedMessageCtrl to show its message.
 */
using UnityEngine;

namespace ZalveLor
{
    public class BorderKeyActivationCtrl : BaseBehaviour
    {
        PlayerHUDCtrl _hud;
        BorderKeyObtainedMessageCtrl _borderKeyActivation;

        void Awake()
        {
            _hud = FindObjectOfType<PlayerHUDCtrl>();
            _borderKeyActivation = FindObjectOfType<BorderKeyObtainedMessageCtrl>();
        }

        void OnEnable()
        {
            // Retries the HUD lookup in case it was absent at Awake; with no HUD, neither call
            // runs.
            if (_hud == null)
                _hud = FindObjectOfType<PlayerHUDCtrl>();
            if (_hud != null)
            {
                _hud.ShowBorderKey(true);
                _borderKeyActivation.ShowMessage();
            }
        }
    }

}
