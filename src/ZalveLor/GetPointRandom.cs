/*
 * On entering, picks one scene PointCtrl at random from those whose names appear in pointNames. It
 * stores that point's position and object into whichever outputs are bound.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class GetPointRandom : FsmStateAction
    {
        public string[] pointNames;
        public FsmVector3 storePosition;
        public FsmGameObject storeObject;

        public override void OnEnter()
        {
            var points = Object.FindObjectsOfType<PointCtrl>().Where(p => pointNames.Contains(p.name)).ToArray();
            // Random.Range with int arguments excludes the upper bound, so each index from 0 to
            // Length-1 can be picked. At least one match is needed, since ElementAt fails on index
            // 0 of an empty array; objects that share a listed name each count as a separate
            // candidate.
            var randomPoint = points.ElementAt(Random.Range(0, points.Length));


            if (!storePosition.IsNone) {
                storePosition.Value = randomPoint.transform.position;
            }
            if (!storeObject.IsNone) {
                storeObject.Value = randomPoint.gameObject;
            }
            Finish();
        }
    }
}
