// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): records the achievements set, in place of the Steam service.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> Unlocked = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            Unlocked.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = Unlocked.Contains(name);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
