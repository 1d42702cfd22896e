// Stand-in for DG.Tweening (DOTween): src only imports the namespace, so it holds just the library's entry class.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
