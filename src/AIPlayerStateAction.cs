/*
 * Extends the player state action base with lazily cached AI dependencies: the NavMeshAgent taken
 * from playerCtrl, the owner's PlayMaker FSM named AITargetDetection, and an AITargetCtrl found
 * under the player. Each getter looks its component up only while the cache is null and Owner is
 * set. A failed lookup logs an error and stops this FSM; a found reference is reused on later
 * reads. currTarget and targetPlayer read through aiTargetCtrl, so derived actions reach the
 * current target without their own lookups.
 */
using UnityEngine;

using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine.AI;


using ZalveLor;




public class AIPlayerStateAction : PlayerStateAction
{
    public AIPlayerStateAction()
    { }

    private NavMeshAgent _navMeshAgent;
    protected NavMeshAgent navMeshAgent
    {
        get
        {
            if (_navMeshAgent == null && Owner != null)
            {
                _navMeshAgent = playerCtrl.navMeshAgent;

                if (_navMeshAgent == null)
                {
                    Debug.LogError("No NavMeshAgent found, disabling FSM.");
                    Fsm.Stop();
                }
            }

            return _navMeshAgent;
        }
    }

    private PlayMakerFSM _playerDetectionFsm;
    protected PlayMakerFSM playerDetectionFsm
    {
        get
        {
            if (_playerDetectionFsm == null && Owner != null)
            {
                // SingleOrDefault yields null when no FSM has this name and throws when more than
                // one does, so the owner must carry at most one AITargetDetection FSM.
                _playerDetectionFsm = Owner.GetComponents<PlayMakerFSM>().SingleOrDefault(fsm => fsm.FsmName == "AITargetDetection");

                if (_playerDetectionFsm == null)
                {
                    Debug.LogError("No AI target detection FSM found, disabling FSM.");
                    Fsm.Stop();
                }
            }

            return _playerDetectionFsm;
        }
    }

    private AITargetCtrl _aiTargetCtrl;
    protected AITargetCtrl aiTargetCtrl
    {
        get
        {
            if (_aiTargetCtrl == null && Owner != null)
            {
                _aiTargetCtrl = playerCtrl.GetComponentInChildren<AITargetCtrl>();

                if (_aiTargetCtrl == null)
                {
                    Debug.LogError("No AI target controller found, disabling FSM.");
                    Fsm.Stop();
                }
            }


            return _aiTargetCtrl;
        }
    }

    protected TargetLock currTarget
    {
        get
        {
            return aiTargetCtrl.currTarget;
        }
    }

    protected PlayerController targetPlayer
    {
        get
        {
            return currTarget != null ? currTarget.targetPlayer : null;
        }
    }
}
