// Stand-in for UnityEngine.Rendering (Unity engine): src imports the namespace but uses nothing from it; one enum makes it exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
