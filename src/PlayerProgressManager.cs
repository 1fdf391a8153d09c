using System;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// How far the player has come: the story raid to play next, the last skull whose cards were
    /// granted and the farm raid level. Each value is read from and written to PlayerPrefs as a
    /// B64X-encrypted string.
    /// </summary>
    public class PlayerProgressManager : Singleton<PlayerProgressManager>
    {
        private const string EncriptionPassword = "<progress-encryption-password>";

        /// <summary>
        /// A new player starts at raid 1.
        /// </summary>
        public int CurrentRaidId
        {
            get { return Load("PlayerProgressManager.data1", 1); }
            set { Save("PlayerProgressManager.data1", value); }
        }

        /// <summary>
        /// -1 when never saved, which Loader takes for a save of an old game version.
        /// </summary>
        public int CurrentScullId
        {
            get { return Load("PlayerProgressManager.data2", -1); }
            set { Save("PlayerProgressManager.data2", value); }
        }

        /// <summary>
        /// Farm raids start at the farm's minimum level.
        /// </summary>
        public int CurrentFarmRaidId
        {
            get { return Load("PlayerProgressManager.data3", Singleton<GlobalParamsManager>.Instance.FarmMinLevel); }
            set { Save("PlayerProgressManager.data3", value); }
        }

        private int Load(string key, int defaultValue)
        {
            string data = PlayerPrefs.GetString(key, string.Empty);
            return string.IsNullOrEmpty(data) ? defaultValue : Convert.ToInt32(B64X.Decrypt(data, EncriptionPassword));
        }

        private void Save(string key, int value)
        {
            PlayerPrefs.SetString(key, B64X.Encrypt(value.ToString(), EncriptionPassword));
        }
    }
}
