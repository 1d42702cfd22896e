using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Modo de usar en el editor de PlayMaker
    /// Actions -> ZalveLor/EntityGetByName
    /// Como configurar el Action
    /// Entity Name/Entity Name -> Aca va el nombre de la variable
    /// Store Object/ No Olvidar de desactivar el tilde del use Variables
    /// </summary>
    public class EntityGetByName:FsmStateAction
    {
        /// <summary>
        /// Looked up by this name in the scene's EntitiesManager.
        /// </summary>
        public FsmString entityName;

        public FsmGameObject storeObject;

        public override void OnEnter()
        {
            // Throws if the scene holds no EntitiesManager.
            var entitiesManager = Object.FindObjectOfType<EntitiesManager>();
            var entity = entitiesManager.GetEntity(entityName.Value);
            if (entity == null)
            {
                Debug.LogError("Entity named " + entityName.Value + " does not exist in the entity pool");
                Finish();
                return;
            }
            // With no variable bound the entity is found but not stored.
            if (!storeObject.IsNone)
            {
                storeObject.Value = entity;
            }
            Finish();
        }


    }

}
