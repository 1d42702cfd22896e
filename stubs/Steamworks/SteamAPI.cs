// Stand-in for Steamworks.SteamAPI (Steamworks.NET): there is no Steam client here, so Init reports failure.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }
    }
}
