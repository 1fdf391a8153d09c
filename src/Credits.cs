using System;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// The player's credits, saved to PlayerPrefs as a B64X-encrypted string on every change.
    /// </summary>
    public class Credits : Singleton<Credits>
    {
        private const string EncriptionPassword = "<credits-encryption-password>";

        private int credits;

        /// <summary>
        /// Raised on every change with the new value and the change (negative for a spend).
        /// </summary>
        public event Action<int, int> OnChanged = (newValue, delta) => { };

        public Credits()
        {
        }

        public void Init()
        {
            Load();
        }

        /// <summary>
        /// Setting the value saves it and raises OnChanged; a gain also counts toward the
        /// GatherCredits quest and the credits achievements.
        /// </summary>
        public int Value
        {
            get { return credits; }
            set
            {
                int delta = value - credits;
                credits = value;
                Save();
                OnChanged(credits, delta);

                if (delta > 0)
                {
                    Singleton<Quests>.Instance.RegisterEvent(Quest.QtType.GatherCredits, delta);
                    Singleton<AchievManager>.Instance.RegisterGatherCredits(delta);
                }
            }
        }

        private void Save()
        {
            PlayerPrefs.SetString("Credits.data", B64X.Encrypt(credits.ToString(), EncriptionPassword));
        }

        private void Load()
        {
            string data = PlayerPrefs.GetString("Credits.data", string.Empty);
            // With no save the player starts with no credits.
            credits = string.IsNullOrEmpty(data) ? 0 : Convert.ToInt32(B64X.Decrypt(data, EncriptionPassword));
        }
    }
}
