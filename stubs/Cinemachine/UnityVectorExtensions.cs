// Stand-in for Cinemachine.Utility (Cinemachine): src only imports the namespace, so it holds one of its helper classes, empty.
namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
    }
}
