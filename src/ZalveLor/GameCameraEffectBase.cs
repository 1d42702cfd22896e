/*
 * Base for camera effects that are looked up by id. Its Apply is empty, and subclasses override
 * it.
 */
using UnityEngine;

namespace ZalveLor
{
    public class GameCameraEffectBase : BaseBehaviour
    {
        #region Fields

        public string id;

        #endregion // Fields

        #region Public

        public virtual void Apply(bool apply)
        {
        }

        #endregion // Public
    }
}
