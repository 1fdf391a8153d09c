namespace DeadShell
{
    /// <summary>
    /// One row of the "difficultycurve" table: from LevelNum on, monster health and damage are
    /// scaled by these percentages.
    /// </summary>
    public class LevelDifficultyInfo
    {
        public LevelDifficultyInfo(int levelNum, int healthModifier, int damageModifier)
        {
            LevelNum = levelNum;
            HealthModifier = healthModifier;
            DamageModifier = damageModifier;
        }

        public int LevelNum { get; private set; }
        public int HealthModifier { get; private set; }
        public int DamageModifier { get; private set; }
    }
}
