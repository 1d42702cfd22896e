/*
 * Repeatedly triggers one reaction on the owner-default player while the state is active. It waits
 * initialDelay first and then delayBetween after each reaction. The loop starts only if the
 * conditions verify on entry. OnExit stops the coroutine, so leaving the state cuts the sequence
 * short.
 */
using System.Collections;
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class TriggerReactionRepeated : PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault player;
        public ReactionData data;
        public FsmFloat initialDelay;
        public FsmFloat delayBetween;
        public FsmInt maxIterations;
        public SensePlayerCondition[] conditions;

        private Coroutine _trigger;
        private uint _iterations = 0u;
        private PlayerController _player;

        public override void OnEnter()
        {
            _player = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();
            _iterations = 0u;

            if (Utilities.Conditions.Verified(conditions, playerCtrl, _player)) {
                _trigger = StartCoroutine(TriggerRepeatedly());
            }
        }

        public override void OnExit()
        {
            if (_trigger != null) {
                StopCoroutine(_trigger);
                _trigger = null;
            }
        }

        IEnumerator TriggerRepeatedly()
        {
            yield return new WaitForSeconds(initialDelay.Value);

            bool keepGoing = true;

            while (keepGoing)
            {
                // Zero or a negative maxIterations leaves keepGoing true, so reactions repeat
                // until the state exits. Example with 3: the checks 1<3, 2<3 and 3<3 give three
                // reactions.
                if (maxIterations.Value > 0)
                {
                    // The reaction below is the (_iterations + 1)th; the last one ends the loop.
                    keepGoing = _iterations + 1 < maxIterations.Value;
                }

                _player.TriggerReaction(data, Owner);
                // The wait also follows the last reaction, so the coroutine ends delayBetween
                // after it.
                yield return new WaitForSeconds(delayBetween.Value);
                _iterations++;
            }
        }
    }
}
