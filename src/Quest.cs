using System;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// One active quest: reach MaxProgress to earn Reward, which is credits or, at -1, a gold box.
    /// TargetType holds the monster type or ammo type as an int for the quest types that have a
    /// target.
    /// </summary>
    public class Quest
    {
        /// <summary>
        /// Saved as the int value, so reordering these members changes which quest a save loads as.
        /// </summary>
        public enum QtType
        {
            KillMonster,
            GatherAmmo,
            GatherCredits,
            PassSector,
            SellWeapons,
            UpgradeMercenarie,
            UpgradeSpaceship
        }

        public Quest(QtType type, int maxProgress, int reward, int targetType)
        {
            Type = type;
            MaxProgress = maxProgress;
            Reward = reward;
            TargetType = targetType;
            Progress = 0;
        }

        /// <summary>
        /// Reads back the fields in the order ToString writes them: type, target, progress, max
        /// progress and reward.
        /// </summary>
        public Quest(string[] parsed)
        {
            Type = (QtType)Convert.ToInt32(parsed[0]);
            TargetType = Convert.ToInt32(parsed[1]);
            Progress = Convert.ToInt32(parsed[2]);
            MaxProgress = Convert.ToInt32(parsed[3]);
            Reward = Convert.ToInt32(parsed[4]);
        }

        public QtType Type { get; private set; }
        public int TargetType { get; private set; }
        public int Progress { get; private set; }
        public int MaxProgress { get; private set; }
        public int Reward { get; private set; }

        public bool IsCompleted
        {
            get
            {
                return Progress >= MaxProgress;
            }
        }

        /// <summary>
        /// Progress stops at MaxProgress.
        /// </summary>
        public void IncreaseProgress(int value)
        {
            Progress = Mathf.Min(Progress + value, MaxProgress);
        }

        public string ToString(string separator)
        {
            return (int)Type + separator + TargetType + separator + Progress + separator + MaxProgress + separator + Reward;
        }
    }
}
