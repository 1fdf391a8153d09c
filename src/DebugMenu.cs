/*
 * Provides a debug panel with two switchable pages. Its buttons change game state directly through
 * singleton managers: they unlock mercenaries and monsters, add credits and gold boxes, refill
 * energy, wipe saved prefs, schedule a test notification and set the current avatar's health.
 * Start wires every button once and opens on page 1, and Escape or the back button closes the menu
 * through the menu manager. No handler keeps state between clicks.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class DebugMenu : CommonMenu
    {
        [SerializeField] private Button page1Button;
        [SerializeField] private Button page2Button;
        [SerializeField] private RectTransform page1Panel;
        [SerializeField] private RectTransform page2Panel;
        [SerializeField] private Text currentFarmText;
        [SerializeField] private Button backButton;
        [SerializeField] private Button unlockUnitsButton;
        [SerializeField] private Button unlockMonstersButton;
        [SerializeField] private Button getCreditsButton;
        [SerializeField] private Button getEnergyButton;
        [SerializeField] private Button getGoldboxButton;
        [SerializeField] private Button resetProgressButton;
        [SerializeField] private Button sendNotificationButton;
        [SerializeField] private Button setHealthButton;
        [SerializeField] private Text setHealthInput;

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            unlockUnitsButton.onClick.AddListener(OnUnlockUnitsButtonClicked);
            getCreditsButton.onClick.AddListener(OnGetCreditsButtonClicked);
            getEnergyButton.onClick.AddListener(OnGetEnergyButtonClicked);
            getGoldboxButton.onClick.AddListener(OnGetGoldboxButtonClicked);
            resetProgressButton.onClick.AddListener(OnResetProgressButtonClicked);
            unlockMonstersButton.onClick.AddListener(OnUnlockMonstersButtonClicked);
            sendNotificationButton.onClick.AddListener(OnSendNotificationButtonClicked);
            setHealthButton.onClick.AddListener(OnSetHealthButtonClicked);
            // The farm raid id is read once here, so the label does not follow later changes while
            // the menu stays open.
            currentFarmText.text = "Current farm: " + Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId;
            page1Button.onClick.AddListener(OnPage1Clicked);
            page2Button.onClick.AddListener(OnPage2Clicked);
            // Called directly so the menu always opens with page 1 visible and page 2 hidden,
            // whatever state the panels had in the scene.
            OnPage1Clicked();
        }

        void OnPage1Clicked()
        {
            page1Panel.gameObject.SetActive(true);
            page2Panel.gameObject.SetActive(false);
        }

        void OnPage2Clicked()
        {
            page1Panel.gameObject.SetActive(false);
            page2Panel.gameObject.SetActive(true);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                OnBackButtonClicked();
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<DebugMenu>();
        }

        private void OnUnlockUnitsButtonClicked()
        {
            Singleton<Mercenaries>.Instance.UnlockAll();
        }

        private void OnGetCreditsButtonClicked()
        {
            // Adds a fixed 5000 to the current credit value on each click, so repeated clicks
            // stack.
            Singleton<Credits>.Instance.Value += 5000;
        }

        private void OnGetEnergyButtonClicked()
        {
            Singleton<EnergyManager>.Instance.Refill();
        }

        private void OnGetGoldboxButtonClicked()
        {
            Singleton<GlobalInventory>.Instance.GoldBoxes += 1;
        }

        private void OnResetProgressButtonClicked()
        {
            // Deletes every PlayerPrefs key, not only progress-related ones, then quits. In the
            // editor Application.Quit does nothing, so the game keeps running with whatever it
            // already holds in memory.
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }

        private void OnUnlockMonstersButtonClicked()
        {
            Singleton<Monsters>.Instance.UnlockAll();
        }

        private void OnSendNotificationButtonClicked()
        {
            // Schedules a notification 10 seconds ahead whose text carries the click time, so
            // separate test sends can be told apart.
            NotificationManager.SendNotification("Test: " + DateTime.Now, TimeSpan.FromSeconds(10));
        }

        private void OnSetHealthButtonClicked()
        {
            RaidData raidData = GameManager.Instance.GetRaidData();
            int newValue;
            // Text that is not a whole number, including empty text, is ignored and health stays
            // as it was.
            if (int.TryParse(setHealthInput.text, out newValue))
            {
                // Health is moved by the difference rather than set: with current health 40, input
                // 100 calls IncreaseHealth(60) and input 10 calls DecreaseHealth(30), while an
                // equal value calls IncreaseHealth(0).
                if (newValue >= raidData.CurrentAvatar.CurrentHealth)
                    raidData.CurrentAvatar.IncreaseHealth(newValue - raidData.CurrentAvatar.CurrentHealth);
                else
                    raidData.CurrentAvatar.DecreaseHealth(raidData.CurrentAvatar.CurrentHealth - newValue);
            }
        }
    }
}
