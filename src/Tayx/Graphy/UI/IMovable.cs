/*
 * Interface for moving a module to one of the GraphyManager module positions.
 */
namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        #region Methods

        void SetPosition(GraphyManager.ModulePosition newModulePosition);

        #endregion
    }
}
