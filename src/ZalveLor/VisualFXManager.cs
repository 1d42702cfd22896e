/*
 * Maps string ids to effect prefabs set in the inspector. GetFX returns the matching prefab, or
 * null if no reference has that id; SingleOrDefault throws on duplicate ids.
 */
using System.Linq;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    public class VisualFXManager : BaseBehaviour
    {
        [System.Serializable]
        public class VisualFXReference
        {
            public string id;
            public GameObject prefab;
        }

        public VisualFXReference[] references;

        public GameObject GetFX(string id)
        {
            var tmpVfx = references.SingleOrDefault(f => f.id == id);

            return tmpVfx == null ? null : tmpVfx.prefab;
        }
    }
}
