/*
 * Watches Player1's input until each action of targetMove has been pressed at least once, in any
 * order and over any number of frames. It then sends moveDoneEvent and finishes. OnEnter builds
 * one tracking entry per action. OnUpdate marks entries whose input reads above zero, and moveDone
 * stops checks after the event.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveLor;
using ZalveLor.PlayerMoves;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class CheckPlayerMove:PlayerStateAction
    {
        public PlayerMove targetMove;
        public FsmEvent moveDoneEvent;
        private List<CheckActionData> actionsData;
        private bool moveDone;

        public override void OnEnter()
        {
            actionsData = new List<CheckActionData>();
            moveDone = false;
            
            foreach (var action in targetMove.actions)
            {
                actionsData.Add(new CheckActionData
                {
                    action = action,
                    done = false
                });
            }
        }
        
        public override void OnUpdate()
        {
            UpdateMovesDone();
        }
        
        private void UpdateMovesDone()
        {
            if (moveDone) return;
            
            foreach (var actionData in actionsData)
            {
                if (actionData.done) continue;

                if (InputManager.GetInput(InputManager.InputSource.Player1, actionData.action.action) > 0)
                    actionData.done = true;
            }

            if (MoveDone())
            {
                moveDone = true;
                Debug.Log("Player move done [" + targetMove.name + "]");
                Fsm.Event(moveDoneEvent);
                Finish();
            }
        }

        private bool MoveDone()
        {
            // All is true on an empty list, so a move with no actions completes on the first
            // update.
            return actionsData.All(a => a.done);
        }

        /// <summary>
        /// A class rather than a struct, so the foreach loop can set done on each entry.
        /// </summary>
        public class CheckActionData
        {
            public PlayerMove.ActionData action;
            public bool done;
        }
    }
}
