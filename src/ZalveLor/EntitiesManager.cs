using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class EntitiesManager : BaseBehaviour
    {
        [Serializable]
        public class EntityReference
        {
            /// <summary>
            /// Entity identifier.
            /// </summary>
            public string id;

            /// <summary>
            /// Entity prefab.
            /// </summary>
            public GameObject prefab;
        }


        /// <summary>
        /// The entity references.
        /// </summary>
        public EntityReference[] entities;

        /// <summary>
        /// Gets the prefabs for the specified entity id.
        /// </summary>
        /// <param name="id">The entity id.</param>
        /// <returns>The entity prefab.</returns>
        public GameObject GetEntity(string id)
        {
            // Ids must be unique, since SingleOrDefault throws on duplicates. An unknown id
            // returns null.
            var entity = this.entities.SingleOrDefault(e => e.id == id);
            return entity == null ? null : entity.prefab;
        }
    }
}
