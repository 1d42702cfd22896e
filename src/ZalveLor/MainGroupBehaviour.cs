/*
 * Empty BaseBehaviour subclass that GameUIGroupCtrl derives from; it adds no members.
 */
using UnityEngine;

namespace ZalveLor
{
    public class MainGroupBehaviour : BaseBehaviour
    {
        
    }
}
