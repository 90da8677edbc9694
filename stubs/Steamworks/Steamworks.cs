// Stand-in for Steamworks.NET (SteamManager, SteamUserStats): no Steam client; achievements kept in memory once a host marks Steam initialized.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // Stand-in only: false unless a host sets it, as when no Steam client is running.
    public static bool Initialized { get; set; }

    internal static void ResetStandIn() { Initialized = false; }
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, bool> s_achievements = new Dictionary<string, bool>();

        internal static void ResetStandIn() { s_achievements.Clear(); }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamManager.Initialized || string.IsNullOrEmpty(pchName)) return false;
            s_achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamManager.Initialized || string.IsNullOrEmpty(pchName)) return false;
            s_achievements[pchName] = true;
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamManager.Initialized || string.IsNullOrEmpty(pchName)) return false;
            s_achievements[pchName] = false;
            return true;
        }

        public static bool StoreStats() { return SteamManager.Initialized; }
    }
}
