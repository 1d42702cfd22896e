/*
 * Holds one inspector-set flag, allowRhinosReactions, and no behaviour.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ReactionsManager : BaseBehaviour
    {
        public bool allowRhinosReactions;
    }
}
