/*
 * Each counter reads or writes PlayerPrefs on every get and set and keeps no copy of its own, so
 * an increment such as TotalKills++ is a read followed by a write. A key that was never set reads
 * as 0.
 */
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Lifetime counters shown on the total progress screen, each kept in PlayerPrefs.
    /// </summary>
    public class StatManager : Singleton<StatManager>
    {
        public int TotalCasesOpened
        {
            get { return PlayerPrefs.GetInt("StatManager.casesOpened", 0); }
            set { PlayerPrefs.SetInt("StatManager.casesOpened", value); }
        }

        public int TotalKills
        {
            get { return PlayerPrefs.GetInt("StatManager.kills", 0); }
            set { PlayerPrefs.SetInt("StatManager.kills", value); }
        }

        public int TotalQuests
        {
            get { return PlayerPrefs.GetInt("StatManager.quests", 0); }
            set { PlayerPrefs.SetInt("StatManager.quests", value); }
        }
    }
}
