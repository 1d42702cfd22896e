/*
 * Holds the AI player still by zeroing its virtual horizontal and vertical move input each frame
 * and pointing the NavMesh agent's destination at its own position.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Rewired;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AIIdle : AIPlayerStateAction {
	// ===========================================
	private VirtualInputController inputCtrl;

	// ===========================================
	public override void OnEnter() {
		// Cached on entry; OnUpdate relies on it.
		inputCtrl = playerCtrl.GetComponent<VirtualInputController>();
	}

    public override void OnUpdate() {
		// sets the input to 0 to stop moving
        inputCtrl.setInput(InputManager.InputAction.MoveHorizontal, 0f);
        inputCtrl.setInput(InputManager.InputAction.MoveVertical, 0f);

        // Setting a destination while the agent is off the NavMesh raises an error, so it is
        // skipped then.
        if (navMeshAgent.isOnNavMesh) {
            navMeshAgent.destination = playerCtrl.transform.position;
        }
    }
}
