/*
 * Records a combo move against the enemy player on state entry. It finds the PlayersManager, takes
 * the ComboController among its children, and adds a move built from moveType, aimed at the
 * PlayerController of the FSM's enemyPlayer variable.
 */
using ZalveLor;
using UnityEngine;

public class RegisterComboMove : PlayerStateAction
{
    public ComboMoveType moveType;

    public HutongGames.PlayMaker.FsmGameObject comboManagerOwner;

    private ComboController _comboController;
    private PlayersManager _pm;

    public override void OnEnter()
    {
        Init();
        UpdateComboManager();
    }

    void Init()
    {
        // Searched again on every entry; FindObjectOfType scans the whole scene.
        _pm = Object.FindObjectOfType<PlayersManager>();
        _comboController = _pm.GetComponentInChildren<ComboController>();
    }

    void UpdateComboManager()
    {
        if (_comboController != null)
        {
            var moveT = moveType;
            // A missing moveType is logged and replaced by a throwaway move worth a reward of 1,
            // so the move still counts.
            if (moveType == null)
            {
                Debug.LogError(LogTag + "moveType is null! gonna apply default 1 reward for now.");
                moveT = ScriptableObject.CreateInstance<ComboMoveType>();
                moveT.reward = 1;
            }

            GameObject enemyPlayer = Fsm.Variables.GetFsmGameObject("enemyPlayer").Value;
            PlayerController other = enemyPlayer.GetComponent<PlayerController>();
            _comboController.AddMove(new ComboController.ComboMove(moveT), other);
        }
    }
}
