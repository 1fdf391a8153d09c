using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// A fixed round of daily rewards: one may be taken per calendar day, and each take moves on
    /// to the next, back to the first after the last. The next reward and the day of the last take
    /// are kept in PlayerPrefs.
    /// </summary>
    public class DailyRewards : Singleton<DailyRewards>
    {
        private const string DateFormat = "yyyy-MM-dd";

        public enum RewardType
        {
            Credits,
            Goldbox
        }

        /// <summary>
        /// Rewards in the order they are given, each a type and an amount.
        /// </summary>
        public readonly List<Pair<RewardType, int>> rewards = new List<Pair<RewardType, int>>
        {
            new Pair<RewardType, int>(RewardType.Credits, 100),
            new Pair<RewardType, int>(RewardType.Credits, 200),
            new Pair<RewardType, int>(RewardType.Credits, 300),
            new Pair<RewardType, int>(RewardType.Goldbox, 1),
            new Pair<RewardType, int>(RewardType.Credits, 500),
            new Pair<RewardType, int>(RewardType.Credits, 700),
            new Pair<RewardType, int>(RewardType.Goldbox, 2)
        };

        /// <summary>
        /// Index in rewards of the reward to take next.
        /// </summary>
        public int CurrentRewardId
        {
            get { return PlayerPrefs.GetInt("DailyRewards.data1", 0); }
            private set { PlayerPrefs.SetInt("DailyRewards.data1", value); }
        }

        /// <summary>
        /// True if no reward was ever taken or the last one was taken on an earlier day.
        /// </summary>
        public bool CanTakeReward()
        {
            string lastDay = PlayerPrefs.GetString("DailyRewards.data2", string.Empty);
            return string.IsNullOrEmpty(lastDay) || DateTime.Now.Date > DateTime.ParseExact(lastDay, DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Grants the current reward and moves on to the next; does nothing if today's reward was
        /// already taken.
        /// </summary>
        public void TakeReward()
        {
            if (!CanTakeReward())
                return;

            Pair<RewardType, int> reward = rewards[CurrentRewardId];
            if (reward.X == RewardType.Goldbox)
                Singleton<GlobalInventory>.Instance.GoldBoxes += reward.Y;
            else
                Singleton<Credits>.Instance.Value += reward.Y;

            CurrentRewardId = (CurrentRewardId + 1) % rewards.Count;
            PlayerPrefs.SetString("DailyRewards.data2", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
        }
    }
}
