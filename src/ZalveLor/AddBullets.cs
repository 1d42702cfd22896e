/*
 * Adds shotgun bullets to a target player on state entry, posting a "+ N BULLETS" message when a
 * ComboMessagesCtrl exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor.SaveGame;


namespace ZalveLor
{
    public class AddBullets : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmInt bulletsIncrease;
        PlayerController _targetPlayer;
        ComboMessagesCtrl _messages;
        GlobalDataManager _gdd;
        public AddBullets()
        {
        }


        public override void OnEnter()
        {
            _messages = GameObject.FindObjectOfType<ComboMessagesCtrl>();

            _gdd = GameObject.FindObjectOfType<GlobalDataManager>();
            // Bullets are granted only when the shotgun is unlocked; with no GlobalDataManager in
            // the scene the check is skipped and the grant goes ahead.
            if (((_gdd != null) && !_gdd.rhinoShotgunUnlocked))
            {
                base.Finish();
                return;
            }

            else if (_messages != null)
            {
                // The message is posted before the target is validated, so it shows even if no
                // bullets end up added.
                _messages.AddMessage("+ " + bulletsIncrease.Value + " BULLETS");
            }
            
            GameObject targetGo = Fsm.GetOwnerDefaultTarget(target);
            if (targetGo == null)
            {
                Debug.LogError(LogTag + "Target is null");
                Finish();
                return;
            }

            _targetPlayer = targetGo.GetComponent<PlayerController>();
            if (_targetPlayer == null)
            {
                Debug.LogError(LogTag + "Target PlayerController is null");
                Finish();
                return;
            }

            _targetPlayer.AddShotgunBullets(bulletsIncrease.Value, true);

            Finish();
        }
    }
}
