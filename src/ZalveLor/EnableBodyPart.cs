using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    [ActionCategory("ZalveLor/Effects")]
    public class EnableBodyPart : PlayerStateAction {

        [UIHint(UIHint.Variable)]
        public FsmString bodyPartName;

        public FsmBool unparent;

        [UIHint(UIHint.Variable)]
        public FsmGameObject storeBodyPart;

        public override void Reset() {
            bodyPartName = null;
            unparent = false;
            storeBodyPart = null;
        }

        public override void OnEnter() {
            // SingleOrDefault throws if two body parts share the name, and returns null only when
            // none match. Inactive children are included in the search, so a hidden
            // part is found here.
            var bodyPart = playerCtrl.GetComponentsInChildren<BodyPart>(true).SingleOrDefault(bp => bp.name == bodyPartName.Value);
            if (bodyPart != null) {
                bodyPart.gameObject.SetActive(true);

                if (unparent.Value) {
                    bodyPart.transform.SetParent(null);
                }

                // The part is stored even after unparenting, so later states can still reach it
                // once it no longer moves with the player.
                storeBodyPart.Value = bodyPart.gameObject;
            } else {
                Debug.LogErrorFormat(LogTag + "No body part named {0}", bodyPartName.Value);
            }

            Finish();
        }
    }
}
