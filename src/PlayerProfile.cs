using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Per-player flags and counters, each kept in PlayerPrefs.
    /// </summary>
    public static class PlayerProfile
    {
        public static int LaunchCount
        {
            get { return PlayerPrefs.GetInt("PlayerProfile.launchCount", 0); }
            set { PlayerPrefs.SetInt("PlayerProfile.launchCount", value); }
        }

        /// <summary>
        /// Bought energy: raids cost no energy.
        /// </summary>
        public static bool EndlessEnergy
        {
            get { return PlayerPrefsExtra.GetBool("PlayerProfile.endlessEnergy", false); }
            set { PlayerPrefsExtra.SetBool("PlayerProfile.endlessEnergy", value); }
        }

        /// <summary>
        /// Set by any purchase.
        /// </summary>
        public static bool AdsLocked
        {
            get { return PlayerPrefsExtra.GetBool("PlayerProfile.adsLocked", false); }
            set { PlayerPrefsExtra.SetBool("PlayerProfile.adsLocked", value); }
        }

        public static bool GameWasRated
        {
            get { return PlayerPrefsExtra.GetBool("PlayerProfile.gameWasRated", false); }
            set { PlayerPrefsExtra.SetBool("PlayerProfile.gameWasRated", value); }
        }
    }
}
