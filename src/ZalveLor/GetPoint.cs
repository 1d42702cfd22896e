/*
 * On entering, finds the scene's PointCtrl whose object name equals pointName. It stores that
 * point's position and object into whichever outputs are bound to variables.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class GetPoint : FsmStateAction
    {
        public FsmString pointName;
        public FsmVector3 storePosition;
        public FsmGameObject storeObject;

        public override void OnEnter()
        {
            // SingleOrDefault throws if two points share the name; when none is found, an error is
            // logged and both outputs are left unchanged.
            var point = Object.FindObjectsOfType<PointCtrl>().SingleOrDefault(p => p.name == this.pointName.Value);

            if (point == null)
            {
                Debug.LogError($"No point named {this.pointName.Value}");
                Finish();
                return;
            }

            // IsNone is true when no variable is bound, and that output is then skipped.
            if (!storePosition.IsNone) {
                storePosition.Value = point.transform.position;
            }
            if (!storeObject.IsNone) {
                storeObject.Value = point.gameObject;
            }
            Finish();
        }
    }
}
