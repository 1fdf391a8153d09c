using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// One line of the total progress screen: the caption and current value of its stat.
    /// </summary>
    public class StatPanel : MonoBehaviour
    {
        public enum StatType
        {
            Raids,
            Kills,
            Quests,
            CasesOpened,
            Mercenaries,
            Locations
        }

        [SerializeField]
        private StatType statType;
        [SerializeField]
        private Text caption;
        [SerializeField]
        private Text value;

        /// <summary>
        /// The caption key is "ui.stats." plus the lowercased stat type.
        /// </summary>
        public void UpdateState()
        {
            caption.text = LocalizationManager.Instance.Get("ui.stats." + statType.ToString().ToLower());
            value.text = GetValue();
        }

        private string GetValue()
        {
            switch (statType)
            {
                case StatType.Raids:
                    // The current raid is the next one to play, so one less have been won.
                    return (Singleton<PlayerProgressManager>.Instance.CurrentRaidId - 1).ToString();
                case StatType.Kills:
                    return Singleton<StatManager>.Instance.TotalKills.ToString();
                case StatType.Quests:
                    return Singleton<StatManager>.Instance.TotalQuests.ToString();
                case StatType.CasesOpened:
                    return Singleton<StatManager>.Instance.TotalCasesOpened.ToString();
                case StatType.Mercenaries:
                    return Singleton<Mercenaries>.Instance.GetAllUnlockedCount() + "/" + Singleton<Mercenaries>.Instance.GetAllCount();
                default:
                    return Singleton<Locations>.Instance.GetAllUnlockedCount() + "/" + Singleton<Locations>.Instance.GetAllCount();
            }
        }
    }
}
