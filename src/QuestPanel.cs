using System;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// Shows one quest: its task, progress and reward. The claim button raises OnRewardGained
    /// whether or not the quest is complete; Quests decides whether it pays.
    /// </summary>
    public class QuestPanel : MonoBehaviour
    {
        [SerializeField]
        private Text description;
        [SerializeField]
        private Text progress;
        [SerializeField]
        private Image progressBar;
        [SerializeField]
        private Text reward;
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private SpriteHolder rewardSpHolder;
        [SerializeField]
        private GameObject completedMark;
        [SerializeField]
        private Button claimButton;

        private Quest quest;

        public event Action<Quest> OnRewardGained = q => { };

        /// <summary>
        /// The claim button is subscribed only on the first Init, so later calls that show another
        /// quest do not add a second listener.
        /// </summary>
        public void Init(Quest quest, bool isFirstInit)
        {
            this.quest = quest;
            if (isFirstInit)
            {
                claimButton.onClick.AddListener(OnClaimButtonClicked);
            }

            // The text's {0} is the amount to reach and {1} the monster or ammo named by the quest.
            description.text = string.Format(LocalizationManager.Instance.Get("ui.quest." + quest.Type.ToString().ToLower()), quest.MaxProgress, GetTargetName());
            progress.text = quest.Progress + "/" + quest.MaxProgress;
            progressBar.fillAmount = (float)quest.Progress / quest.MaxProgress;

            // A reward of -1 is one gold box.
            bool isGoldbox = quest.Reward == -1;
            reward.text = isGoldbox ? "1" : quest.Reward.ToString();
            rewardIcon.sprite = rewardSpHolder.GetSprite(isGoldbox ? "icon_goldbox" : "icon_credits");
            completedMark.SetActive(quest.IsCompleted);
        }

        private string GetTargetName()
        {
            switch (quest.Type)
            {
                case Quest.QtType.KillMonster:
                    return LocalizationManager.Instance.Get("monster." + ((Monster.MnType)quest.TargetType).ToString().ToLower());
                case Quest.QtType.GatherAmmo:
                    // Ammo items are named like their ammo type.
                    return LocalizationManager.Instance.Get("item." + ((IngameItem.AmmoType)quest.TargetType).ToString().ToLower());
                default:
                    return string.Empty;
            }
        }

        private void OnClaimButtonClicked()
        {
            OnRewardGained(quest);
        }
    }
}
