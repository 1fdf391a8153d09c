/*
 * Main menu screen. Start wires each button to a handler that opens another menu through the
 * shared menuManager or calls a social or URL service. It keeps the shop button's badge in step
 * with the global gold box count, fades the screen in from a white overlay, and hides or moves
 * buttons depending on the build configuration. The two event subscriptions made in Start are
 * removed again in OnDestroy.
 */
using DG.Tweening;
using HeroCraftSDK.API;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MainMenu : CommonMenu
    {
        public Image questNotificationLabel;
        [SerializeField]
        Button debugButton;
        [SerializeField]
        Button shopButton;
        [SerializeField]
        Button questsButton;
        [SerializeField]
        Button settingsButton;
        [SerializeField]
        Button achievsButton;        
        [SerializeField]
        Button rssButton;
        [SerializeField]
        Button basketButton;
        [SerializeField]
        Image startFade;
        [SerializeField]
        private SpaceshipIcon spaceshipIcon;
        [SerializeField]
        private MercenariesListViewer mercenariesList;

        [SerializeField]
        private NotificationLabel shopButtonNotifLabel;

        /// <summary>
        /// The badge is set from the current count before the change event is subscribed, so it
        /// shows a value even before any change event fires.
        /// </summary>
        private void Start()
        {
            debugButton.onClick.AddListener(OnDebugButtonClicked);
            questsButton.onClick.AddListener(OnQuestButtonClicked);
            shopButton.onClick.AddListener(OnShopButtonClicked);
            settingsButton.onClick.AddListener(OnButtonSettingsClicked);
            achievsButton.onClick.AddListener(OnButtonAchievsClicked);            
            rssButton.onClick.AddListener(OnButtonRssClicked);
            basketButton.onClick.AddListener(OnButtonBasketClicked);

            OnGoldBoxesChanged(GlobalInventory.Instance.GoldBoxes);
            GlobalInventory.Instance.OnGoldBoxesChanged += OnGoldBoxesChanged;
            // A fully opaque white overlay is shown and faded to transparent over half a second,
            // then deactivated so it stops covering the buttons.
            startFade.gameObject.SetActive(true);
            startFade.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            startFade.DOFade(0.0f, 0.5f).OnComplete(() => {
                startFade.gameObject.SetActive(false);                
            });

            // Both child widgets get the same menuManager, so the menus they open are stacked by
            // the same manager as this screen's menus.
            spaceshipIcon.Init(menuManager);            
            mercenariesList.Init(menuManager);

            if (BuildConfiguration.Release)
            {
                debugButton.gameObject.SetActive(false);
            }

            // Premium builds drop the basket, RSS and achievement buttons and place the remaining
            // three in a row 40 units apart at y = -101: shop at -40, quests at 0, settings at 40.
            if (BuildConfiguration.Premium)
            {
                basketButton.gameObject.SetActive(false);
                rssButton.gameObject.SetActive(false);
                achievsButton.gameObject.SetActive(false);                
                settingsButton.transform.localPosition = new Vector3(40f, -101f, 0.0f);
                questsButton.transform.localPosition = new Vector3(0f, -101f, 0.0f);
                shopButton.transform.localPosition = new Vector3(-40f, -101f, 0.0f);
            }

            SocialManager.Instance.OnArticlesInitializated += OnArticlesInit;

            // This runs after the build checks, so the RSS button ends up hidden in every build.
            rssButton.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Escape opens the exit dialog only when exactly one menu is open, so a press while
            // another menu is stacked on top does not open it.
            if (Input.GetKeyDown(KeyCode.Escape) && menuManager.GetOpenedMenusCount() == 1)
            {
                menuManager.OpenMenu<ExitMenu>();
                (menuManager.GetOpenedMenu<ExitMenu>() as ExitMenu).Init(0);
            }
        }

        /// <summary>
        /// Unsubscribes from both singletons' events so they stop calling into this destroyed menu.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalInventory.Instance.OnGoldBoxesChanged -= OnGoldBoxesChanged;
            SocialManager.Instance.OnArticlesInitializated -= OnArticlesInit;
        }

        private void OnGoldBoxesChanged(int actualCount)
        {
            shopButtonNotifLabel.SetValue(actualCount);
        }

        private void OnDebugButtonClicked()
        {
            menuManager.OpenMenu<DebugMenu>();
        }

        private void OnQuestButtonClicked()
        {
            menuManager.OpenMenu<QuestMenu>();
        }

        private void OnShopButtonClicked()
        {
            // Premium builds always go to the gold box menu; other builds go there only while the
            // shop badge object is active and fall back to the shop when it is hidden.
            if (BuildConfiguration.Premium || shopButtonNotifLabel.gameObject.activeSelf)
            {
                menuManager.OpenMenu<OpenGoldboxMenu>();
            }
            else
            {
                menuManager.OpenMenu<ShopMenu>();
            }                        
        }

        private void OnButtonAchievsClicked()
        {
            SocialNetwork.ShowAchievements(SocialManager.Instance.ActualSocialNetwork, null);
        }

        private void OnButtonSettingsClicked()
        {
            menuManager.OpenMenu<SettingsMenu>();
        }
                
        private void OnButtonRssClicked()
        {
            SocialManager.Instance.ShowArticles();
        }

        private void OnButtonBasketClicked()
        {
            string basketUrl = string.Empty;

            // Opens the URL stored under the "UMG" property; when that property is missing or
            // empty, the click does nothing.
            basketUrl = Properties.Get("UMG", string.Empty);            
            if (!string.IsNullOrEmpty(basketUrl))
            {
                Application.OpenURL(basketUrl);
            }
        }

        private void OnArticlesInit()
        {
        }
    }
}
