/*
 * Increments per-character hit counters in SuperScoreGgiaManager. On the Player side it adds to
 * TotalHits for the owner's character; on the Enemy side it adds to GoodHits for the character in
 * the enemy variable.
 */
using ZalveLor;

public class RegisterScoreHit : PlayerStateAction
{
    public enum ERegisterSide { Enemy, Player };
    public ERegisterSide registerSide;
    public HutongGames.PlayMaker.FsmGameObject enemy;

    public override void OnEnter()
    {
        RegisterHit();
    }

    void RegisterHit()
    {
        switch (registerSide)
        {
            case ERegisterSide.Player:
            {
                // The owner's own PlayerController decides which record gets the TotalHits
                // increment.
                PlayerController playerController = Owner.GetComponent<PlayerController>();
                // Characters other than Rhino and MetalRhino match no case and leave every counter
                // unchanged.
                switch (playerController.character)
                {
                    case (PlayerController.Character.Rhino):
                    {
                        SuperScoreGgiaManager.Instance.RhinoScoreGgia.TotalHits++;
                        break;
                    }
                    case (PlayerController.Character.MetalRhino):
                    {
                        SuperScoreGgiaManager.Instance.MetalRhinoScoreGgia.TotalHits++;
                        break;
                    }

                }


                break;
            }
            case ERegisterSide.Enemy:
            {
                PlayerController enemyPlayer = enemy.Value.GetComponent<PlayerController>();
                switch (enemyPlayer.character)
                {
                    case (PlayerController.Character.Rhino):
                    {
                        // The record chosen is the enemy's, so an enemy playing Rhino raises
                        // RhinoScoreGgia.GoodHits whatever the owner's character is.
                        SuperScoreGgiaManager.Instance.RhinoScoreGgia.GoodHits++;
                        break;
                    }
                    case (PlayerController.Character.MetalRhino):
                    {
                        SuperScoreGgiaManager.Instance.MetalRhinoScoreGgia.GoodHits++;
                        break;
                    }

                }
                break;
            }
        }
    }
}
