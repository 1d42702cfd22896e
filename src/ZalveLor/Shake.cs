/*
 * Enums for the shake mode and the four phases of a shake.
 */
namespace ZalveLor
{
    public enum ShakeType
    {
        Once,
        Continuous
    }
    public enum ShakeState
    {
        FadingIn, FadingOut, Sustained, Inactive
    } 
}
