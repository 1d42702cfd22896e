/*
 * Abstract base for behaviours whose playback runs through the coroutine that DoPlay returns.
 */
using System.Collections;

namespace ZalveLor
{
    public abstract class CustomPlayableBehaviour : BaseBehaviour
    {
        public abstract IEnumerator DoPlay();
    }
}
