/*
 * Adds this state's SheepKilled and PlayersKilled counts to the score record of the character held
 * in Enemy. The record is picked by matching the PlayerController's GameObject name against the
 * Rhino and MetalRhino enum names.
 */
using ZalveLor;

public class RegisterScore : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmGameObject Enemy;
    public HutongGames.PlayMaker.FsmInt SheepKilled;
    public HutongGames.PlayMaker.FsmInt PlayersKilled;

    PlayerController enemyController;

    public override void OnEnter()
    {
        DoRegisterScore();
    }

    void DoRegisterScore()
    {
        enemyController = Enemy.Value.GetComponent<PlayerController>();

        // Matching uses the object's name, not its character field, so the GameObject must be
        // named exactly Rhino or MetalRhino; a name such as "Rhino (Clone)" falls to the default
        // branch.
        switch (enemyController.name)
        {
            case (nameof(PlayerController.Character.Rhino)):
            {
                SuperScoreGgiaManager.Instance.RhinoScoreGgia.SheepKilled += SheepKilled.Value;
                SuperScoreGgiaManager.Instance.RhinoScoreGgia.PlayersKilled += PlayersKilled.Value;
                break;
            }
            case (nameof(PlayerController.Character.MetalRhino)):
            {
                SuperScoreGgiaManager.Instance.MetalRhinoScoreGgia.SheepKilled += SheepKilled.Value;
                SuperScoreGgiaManager.Instance.MetalRhinoScoreGgia.PlayersKilled += PlayersKilled.Value;
                break;
            }
            default:
            {

                UnityEngine.Debug.Log("Porcodio RegisterScore ha skippato sia Rhino che MetalRhino");
                break;
            }



        }
    }
    
    
    
}
