namespace DeadShell
{
    /// <summary>
    /// One row of the "quests" table: how often a quest type is drawn, its progress range, the
    /// credits paid per progress point and the gold box chance in percent.
    /// </summary>
    public class QuestInfo
    {
        public QuestInfo(int dropChance, int minProgress, int maxProgress, int rewardPerProgressPt, int goldboxRewardChance)
        {
            DropChance = dropChance;
            MinProgress = minProgress;
            MaxProgress = maxProgress;
            RewardPerProgressPt = rewardPerProgressPt;
            GoldboxRewardChance = goldboxRewardChance;
        }

        public int DropChance { get; private set; }
        public int MinProgress { get; private set; }
        public int MaxProgress { get; private set; }
        public int RewardPerProgressPt { get; private set; }
        public int GoldboxRewardChance { get; private set; }
    }
}
