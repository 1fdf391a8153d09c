/*
 * Spaceship screen where the player upgrades the ship by holding a button, sends it exploring, or
 * collects exploration rewards. While the upgrade button is held, OnUpdate runs on
 * GameManager.Updated and moves credits to the ship in steps of 25. It steps faster under harder
 * touch pressure. The Spaceship singleton raises OnNextLevelGained, which refreshes the art,
 * progress bar and buttons and stops the hold. NormalMode and TakeRewardMode switch between the
 * two panels; TakeRewardMode also grants and shows one random item per ship level.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HeroCraftSDK;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class SpaceshipMenu : CommonMenu
    {
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Button takeRewardButton;
        [SerializeField]
        private UpdateSpaceshipButton upgradeButton;
        [SerializeField]
        private Button exploreButton;
        [SerializeField]
        private GameObject tutorialShip;
        
        [SerializeField]
        private Text level;
        [SerializeField]
        private Text upgradeProgress;
        [SerializeField]
        private Image spaceship;
        [SerializeField]
        private Image spaceshipFade;
        [SerializeField]
        private Image upgradeBarProgress;
        [SerializeField]
        private SpriteHolder spaceshipSpHolder;

        [SerializeField]
        private GameObject upgrade;
        [SerializeField]
        private GameObject explore;
        
        [SerializeField]
        private GameObject normalState;
        [SerializeField]
        private GameObject takeRewardState;
        
        [SerializeField]
        private Image[] rewardBgs;
        [SerializeField]
        private Image[] rewardIcons;
        [SerializeField]
        private SpriteHolder itemSpHoder;
        [SerializeField]
        private Sprite normalRewardBg;
        [SerializeField]
        private Sprite emptyRewardBg;

        /// <summary>
        /// Time of the last credit step, compared against the current interval in OnUpdate.
        /// </summary>
        private DateTime lastUpgradeTime;
        private bool upgradingSpaceship;

        /// <summary>
        /// Credits moved per step while upgrading. Less than this in the wallet moves whatever is
        /// left.
        /// </summary>
        private const int UpgradeStepCost = 25;
        /// <summary>
        /// Seconds between steps: 0.1 by default, 0.05 at pressure 0.3 or more, 0.03 at pressure
        /// 0.6 or more.
        /// </summary>
        private const double UpgradeNormalInterval = 0.1;
        private const double UpgradeFastInterval = 0.05;
        private const double UpgradeFastestInterval = 0.03;
        private const float UpgradeFastPressure = 0.3f;
        private const float UpgradeFastestPressure = 0.6f;

        public void NormalMode()
        {
            normalState.gameObject.SetActive(true);
            takeRewardState.gameObject.SetActive(false);
        }
        
        public void TakeRewardMode()
        {
            normalState.gameObject.SetActive(false);
            takeRewardState.gameObject.SetActive(true);
            
            // One random item per current ship level. Level 3 rolls three items and fills the
            // first three reward slots.
            List<IngameItem> items = new List<IngameItem>();
            for(int i = 0; i < Singleton<Spaceship>.Instance.CurrentLevel; i++)
            {
                items.Add(Singleton<Items>.Instance.GetRandomItem(true));
                
            }

            // All slots are reset to the empty background and hidden icon first, so slots above
            // the item count stay empty.
            for ( int i = 0; i < rewardIcons.Length; i++ )
            {
                rewardBgs[i].sprite = emptyRewardBg;
                rewardIcons[i].gameObject.SetActive(false);
            }


            for ( int i = 0; i < items.Count; i++ )
            {
                rewardBgs[i].sprite = normalRewardBg;
                rewardIcons[i].gameObject.SetActive(true);
                
                // Icon sprite names follow "item_<type>" in lower case.
                rewardIcons[i].sprite = itemSpHoder.GetSprite("item_" + items[i].Type.ToString().ToLower());
                rewardIcons[i].SetNativeSize();
                
                IngameItem.ItKind kind = IngameItem.GetItemKind(items[i].Type);
                // Ammo and credit items are added to the inventory and wallet right here. Other
                // kinds are only displayed.
                if(kind == IngameItem.ItKind.Ammo) Singleton<GlobalInventory>.Instance.AddAmmo(items[i].GetAmmoType(), Singleton<Items>.Instance.GetAmmoValue(items[i].Type));
                if(kind == IngameItem.ItKind.Credits) Singleton<Credits>.Instance.Value += Singleton<Items>.Instance.GetMoneyValue(items[i].Type);
            }

            // Called after the rewards are granted, once per TakeRewardMode call.
            Singleton<Spaceship>.Instance.RewardTaken();
        }

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
			exploreButton.onClick.AddListener(OnExploreButtonClicked);

            upgradeButton.OnPressed += OnUpgradeButtonDown;
            upgradeButton.OnReleased += OnUpgradeButtonUp;

            takeRewardButton.onClick.AddListener(OnTakeRewardClicked);

            // Removed in OnDestroy along with the GameManager.Updated handler.
            Singleton<Spaceship>.Instance.OnNextLevelGained += OnSpaceshipLevelGained;

            spaceship.sprite = spaceshipSpHolder.GetSprite("spaceship_level_" + Singleton<Spaceship>.Instance.CurrentLevel);
            level.text = Singleton<LocalizationManager>.Instance.Get("ui.spaceship.level") + " " + Singleton<Spaceship>.Instance.CurrentLevel;
            UpdateCredits();

            // Upgrade steps run from GameManager.Updated rather than this component's own Update.
            GameManager.Updated += OnUpdate;
            
			// The ship tutorial shows once. The PlayerPrefs flag is written as soon as it is
			// shown, so it does not appear again on later visits.
			bool show = Convert.ToBoolean(PlayerPrefs.GetInt("TutorialShip.passed",0))==false;
            if(show==true)
            {
                PlayerPrefs.SetInt("TutorialShip.passed",1);
                tutorialShip.SetActive(true);
            }
        }
        /// <summary>
        /// The buttons are refreshed on each enable because level or exploration state may have
        /// changed while the menu was hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateButtons();
        }

        private void OnTakeRewardClicked()
        {
            SoundManager.Instance.ReloadWeapon();

            // With no exploration-end count left, the menu returns to the normal panel. Otherwise
            // it closes.
            if (Singleton<Spaceship>.Instance.OnExplorationEndCounts == 0)
            {
                NormalMode();
            }
            else
            {
                menuManager.CloseMenu<SpaceshipMenu>();
            }
        }

        private void UpdateButtons()
        {
            // Upgrade hides at the last level. Explore appears only after at least one level is
            // gained.
            upgrade.gameObject.SetActive(!Singleton<Spaceship>.Instance.IsLastLevelReached);
            explore.gameObject.SetActive(Singleton<Spaceship>.Instance.CurrentLevel > 0);

            // A lone visible button is centered. When both show, they sit 26 units either side of
            // center.
            if(!upgrade.activeSelf) explore.transform.localPosition = new Vector3(0, 0, 0);
            if(!explore.activeSelf) upgrade.transform.localPosition = new Vector3(0, 0, 0);
			if(upgrade.activeSelf && explore.activeSelf)
            {
                upgrade.transform.localPosition = new Vector3(26, 0, 0);
                explore.transform.localPosition = new Vector3(-26, 0, 0);
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Singleton<Spaceship>.Instance.OnNextLevelGained -= OnSpaceshipLevelGained;
            GameManager.Updated -= OnUpdate;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<SpaceshipMenu>();
        }

        private void OnExploreButtonClicked()
        {
			SoundManager.Instance.SearchSpaceship();
            Singleton<Spaceship>.Instance.StartExploration();
            menuManager.CloseMenu<SpaceshipMenu>();
        }

        private void OnUpdate()
        {
            if ( upgradingSpaceship )
            {
                double upgradeInterval = UpgradeNormalInterval;
                // Read on every tick, so pressing harder mid-hold speeds up the transfer
                // immediately. At pressure 0.45 the interval is 0.05 s.
                float pressuteCoef = InputExtra.PressureCoef;

                if (pressuteCoef >= UpgradeFastestPressure)
                    upgradeInterval = UpgradeFastestInterval;
                else if (pressuteCoef >= UpgradeFastPressure)
                    upgradeInterval = UpgradeFastInterval;

                // At most one step per tick. An interval shorter than the frame time is capped by
                // the frame rate.
                if ((DateTime.Now - lastUpgradeTime).TotalSeconds >= upgradeInterval )
                {
                    lastUpgradeTime = DateTime.Now;

                    // The coin sound plays on every step that passes the timer, even when the
                    // wallet is empty.
                    SoundManager.Instance.MoneyGain();
                    if (Singleton<Credits>.Instance.Value > 0)
                    {
                        // With 40 credits, the first step moves 25 and leaves 15. The next step
                        // moves the remaining 15 and sets the wallet to 0.
                        if (Singleton<Credits>.Instance.Value >= UpgradeStepCost)
                        {
                            Singleton<Credits>.Instance.Value -= UpgradeStepCost;
                            Singleton<Spaceship>.Instance.AddCredits(UpgradeStepCost);
                            UpdateCredits();
                        }
                        else
                        {
                            Singleton<Spaceship>.Instance.AddCredits(Singleton<Credits>.Instance.Value);
                            Singleton<Credits>.Instance.Value = 0;
                            UpdateCredits();
                        }
                    }
                }
            }
        }

        private void OnUpgradeButtonDown()
        {
            // At the last level, pressing does nothing, so OnUpdate never starts transferring.
            if (Singleton<Spaceship>.Instance.IsLastLevelReached)
            {
                return;
            }

            upgradingSpaceship = true;
            // Backdating by 0.1 s satisfies even the normal interval, so the first step happens on
            // the next tick instead of after a delay.
            lastUpgradeTime = DateTime.Now.AddSeconds(-0.1f);
        }

        private void OnUpgradeButtonUp()
        {
            upgradingSpaceship = false;
        }

        private void OnSpaceshipLevelGained()
        {
            spaceship.sprite = spaceshipSpHolder.GetSprite("spaceship_level_" + Singleton<Spaceship>.Instance.CurrentLevel);
            level.text = Singleton<LocalizationManager>.Instance.Get("ui.spaceship.level") + " " + Singleton<Spaceship>.Instance.CurrentLevel;
            SoundManager.Instance.UpgradeSpaceship();
            // The hold ends on level-up. The player must press again to fund the next level.
            upgradingSpaceship = false;

            // The fade overlay goes to full opacity and back over two 0.25 s yoyo loops, flashing
            // the new ship art.
            spaceshipFade.DOFade(1, 0.25f).SetLoops(2, LoopType.Yoyo);
            UpdateCredits();
            UpdateButtons();
        }

        private void UpdateCredits()
        {
            // At the last level the label shows BaseCredits over itself and the bar is full.
            if (Singleton<Spaceship>.Instance.IsLastLevelReached)
            {
                upgradeProgress.text = Singleton<Spaceship>.Instance.BaseCredits + "/" + Singleton<Spaceship>.Instance.BaseCredits;
                upgradeBarProgress.fillAmount = 1;
                return;
            }

            // Progress is measured within the current level. With base 100, next 200 and current
            // 150, the label reads "150/200" and the bar fills 50/100 = 0.5.
            float baseCredits = Singleton<Spaceship>.Instance.BaseCredits;
            float currentMaxCredits = Singleton<Spaceship>.Instance.NextLevelCredits - baseCredits;
            float currentLevelCredits = Singleton<Spaceship>.Instance.CurrentCredits - baseCredits;
            upgradeProgress.text = Singleton<Spaceship>.Instance.CurrentCredits + "/" + Singleton<Spaceship>.Instance.NextLevelCredits;
            upgradeBarProgress.fillAmount = currentLevelCredits / currentMaxCredits;
        }
    }
}
