/*
 * Shows the current quests in a fixed array of panels and lets the player claim their rewards.
 * Start wires the OK and back buttons (Escape as well) to close the menu, subscribes to each
 * panel's reward event, and shows the tutorial overlay the first time it runs. A claim grants the
 * reward and then re-initialises every panel from the updated quest list.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DeadShell
{
	public class QuestMenu : CommonMenu
	{
		[SerializeField] private Button buttonOk;
		[SerializeField] private Button altBackButton;
		[SerializeField] private QuestPanel[] questPanels;
        [SerializeField] private GameObject tutorialQuest;

        private void Start()
		{
            buttonOk.onClick.AddListener(OnButtonOkClicked);
            altBackButton.onClick.AddListener(OnButtonOkClicked);
            foreach (QuestPanel questPanel in questPanels)
            {
                questPanel.OnRewardGained += OnRewardGained;
            }

            // The flag is stored before the overlay is shown, so the tutorial appears only once
            // per saved preferences, even if the menu is closed right away.
            bool needTutorial = PlayerPrefs.GetInt("TutorialQuest.passed", 0) == 0;
            if (needTutorial)
            {
                PlayerPrefs.SetInt("TutorialQuest.passed", 1);
                tutorialQuest.SetActive(true);
            }

            // Panels are filled in list order, so ActualQuests must not hold more quests than
            // there are panels, or the index runs past the array.
            int index = 0;
            foreach (Quest quest in Quests.Instance.ActualQuests)
            {
                questPanels[index++].Init(quest, true);
            }
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnButtonOkClicked();
			}
		}

		private void OnButtonOkClicked()
		{
			menuManager.CloseMenu<QuestMenu>();
		}

        private void OnRewardGained(Quest quest)
        {
            Quests.Instance.GainRewardForQuest(quest);
            int index = 0;
            foreach (Quest q in Quests.Instance.ActualQuests)
            {
                questPanels[index++].Init(q, false);
            }
        }
    }
}
