/*
 * Interface for setting a module state, with a flag for silent updates.
 */
namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        #region Methods

        void SetState(GraphyManager.ModuleState newState, bool silentUpdate);

        #endregion
    }
}
