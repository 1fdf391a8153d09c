/*
 * Lists the daily reward schedule as panels and lets the player collect today's reward. Every way
 * out (the take button, the other button or Escape) goes through OnTakeRewardButtonClicked, which
 * takes the reward, refreshes the panels and closes the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class DailyRewardMenu : CommonMenu
    {
        [SerializeField]
        private Button takeRewardButton;
        
        [SerializeField]
        private Button altBackButton;

        [SerializeField]
        private DailyRewardPanel dailyRewardPrefab;
        
        [SerializeField]
        private Transform rewardsParent;

        private List<DailyRewardPanel> rewardPanels;

        private void Start()
        {
            takeRewardButton.onClick.AddListener(OnTakeRewardButtonClicked);
            altBackButton.onClick.AddListener(OnTakeRewardButtonClicked);
            InitRewards();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnTakeRewardButtonClicked();
            }
        }

        private void OnTakeRewardButtonClicked()
        {
            Singleton<DailyRewards>.Instance.TakeReward();
            UpdateRewards();
            menuManager.CloseMenu<DailyRewardMenu>();
        }

        private void InitRewards()
        {
            // Panels are created only once; a repeat call just refreshes their state.
            if (rewardPanels != null)
            {
                UpdateRewards();
                return;
            }

            rewardPanels = new List<DailyRewardPanel>();
            foreach (Pair<DailyRewards.RewardType, int> reward in Singleton<DailyRewards>.Instance.rewards)
            {
                DailyRewardPanel newRewardPanel = Instantiate(dailyRewardPrefab);
                newRewardPanel.transform.SetParent(rewardsParent, false);
                newRewardPanel.Init(reward.X, reward.Y);
                rewardPanels.Add(newRewardPanel);
            }

            UpdateRewards();
        }

        private void UpdateRewards()
        {
            bool canCollect = Singleton<DailyRewards>.Instance.CanTakeReward();
            int currentReward = Singleton<DailyRewards>.Instance.CurrentRewardId;
            int index = 0;
            foreach (DailyRewardPanel panel in rewardPanels)
            {
                // Panels before CurrentRewardId are marked as past rewards, and only the current
                // one is offered, and only if CanTakeReward is true. For example, id 2 with
                // canCollect true gives panels 0 and 1 (true, false), panel 2 (false, true) and
                // the rest (false, false).
                panel.UpdateState(index < currentReward, index == currentReward && canCollect);
                index++;
            }
        }
    }
}
