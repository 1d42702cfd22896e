/*
 * Holds an id string and a CameraProfile as inspector data, with no behaviour.
 */
using UnityEngine;

namespace ZalveLor
{
    public class CameraFocusPointCtrl : BaseBehaviour
    {
        #region Fields

        public string id;
        public CameraProfile profile;

        #endregion // Fields
    }
}
