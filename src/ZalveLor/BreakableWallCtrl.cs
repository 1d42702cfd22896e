/*
 * Holds a serialized choice between a short and a long destruction time for a wall, and declares
 * no methods of its own.
 */
using UnityEngine;

namespace ZalveLor
{
    public class BreakableWallCtrl : BaseBehaviour {

        public enum TimeToDestroy{
            Short = 0,
            Long = 1
        }
        public TimeToDestroy timeToDestroy;
    }
}
