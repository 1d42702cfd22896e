/*
 * Holds a PlayableDirector cutscene set in the Inspector. The class has no behaviour of its own.
 */
using UnityEngine.Playables;

namespace ZalveLor
{
    public class RageModeMessageCtrl : BaseBehaviour
    {
        public PlayableDirector cutscene;
    }
}
