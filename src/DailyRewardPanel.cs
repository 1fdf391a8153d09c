using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// One day of the daily reward round: its reward, and marks for taken and for today's.
    /// </summary>
    public class DailyRewardPanel : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private SpriteHolder iconSpHolder;
        [SerializeField]
        private Text count;
        [SerializeField]
        private GameObject takenMark;
        [SerializeField]
        private GameObject currentMark;

        /// <summary>
        /// The icon is "icon_" plus the lowercased reward type, e.g. "icon_goldbox".
        /// </summary>
        public void Init(DailyRewards.RewardType rewardType, int value)
        {
            icon.sprite = iconSpHolder.GetSprite("icon_" + rewardType.ToString().ToLower());
            count.text = value.ToString();
        }

        public void UpdateState(bool isTaken, bool isCurrent)
        {
            takenMark.SetActive(isTaken);
            currentMark.SetActive(isCurrent);
        }
    }
}
