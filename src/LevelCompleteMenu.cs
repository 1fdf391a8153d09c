/*
 * Runs the victory screen in two phases tracked by MenuState: first the raid stats, then a reward
 * roll over the slots. Start applies the win at once: it registers the sector quest and
 * achievement, sends analytics and advances either the farm or the normal raid id. Continue moves
 * from stats to the roll, the player clicks a slot to reveal the prize, and the next continue
 * grants the prize, ends the session and opens the world map. IsAnimationActive gates every input,
 * so nothing starts a new step while one is still animating.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DeadShell.Analytics;

namespace DeadShell
{
    public class LevelCompleteMenu : CommonEndRaidMenu
    {
        /// <summary>
        /// ShowStats lasts until continue or Escape starts the roll. ShowReward is set inside that
        /// roll and never left, so every later continue click goes to hiding the menu.
        /// </summary>
        private enum MenuState
        {
            ShowStats,
            ShowReward
        }

        [SerializeField] private Button continueButton;

        [SerializeField] private GameObject content;
        [SerializeField] private Image shine;
        [SerializeField] private Image title;
        [SerializeField] private SpriteHolder titleSpHolder;
        [SerializeField] private Text spinCaption;
        [SerializeField] private GameObject rewardSlotsGroup;
        [SerializeField] private List<LevelCompleteSlot> rewardSlots;
        [SerializeField] private RaidStatsGroup raidStatsGroup;
        [SerializeField] private Sprite nextLevelSprite;
        [SerializeField] private Sprite startMenuSprite;

        [SerializeField] private int analyticsTutorialLevel;

        // виджеты для анимации перелета предметов из лута в склады
        [SerializeField] private ArsenalButton arsenalButton;
        [SerializeField] private FlyingObjsManager flyingObjsManager;
        [SerializeField] private CreditsBar creditsBar;

        private ScreenManager screenManager;
        private MenuState currentState;

        /// <summary>
        /// A percentage compared against a roll of 0..99. Left at 0, no slot gets the gold box or
        /// farm prize outside the tutorial, so SetGoldboxChance must be called before the roll to
        /// change that.
        /// </summary>
        private int goldboxChance;

        private IngameItem.ItType finalItem;

        /// <summary>
        /// Holds one entry per reward slot and is cleared and refilled on each roll. The final
        /// prize is drawn from this list, not from the clicked slot.
        /// </summary>
        private List<IngameItem.ItType> generatedItems = new List<IngameItem.ItType>();

        /// <summary>
        /// The tween's OnKill callback resets this to null, so ProcessHideMenu only kills a tweener
        /// that is still alive.
        /// </summary>
        private Tweener shineTweener;

        private RaidData raidData;

        public void SetGoldboxChance(int goldbox)
        {
            goldboxChance = goldbox;
        }

        private void Start()
        {
            title.sprite = titleSpHolder.GetSprite("level_complete_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower());
            raidData = GameManager.Instance.GetRaidData();
            screenManager = blackboard.GetObject<ScreenManager>();

            continueButton.onClick.AddListener(OnContinueButtonClicked);

            foreach (var slot in rewardSlots)
            {
                slot.OnSlotClicked += OnRewardSlotClicked;
            }

            SoundManager.Instance.LevelComplete();
            currentState = MenuState.ShowStats;
            StartCoroutine(ProcessShowMenu());

            Singleton<Quests>.Instance.RegisterEvent(Quest.QtType.PassSector, 1);
            Singleton<AchievManager>.Instance.RegisterRaidComplete();
            // Analytics runs before the raid id is advanced, so the tutorial check compares the id
            // of the raid just won.
            SendAnalytics();
            if (raidData.IsFarm)
                Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId += Singleton<GlobalParamsManager>.Instance.FarmWinUp;
            else
                Singleton<PlayerProgressManager>.Instance.CurrentRaidId = Singleton<PlayerProgressManager>.Instance.CurrentRaidId + 1;

            // Both widgets stay hidden until the prize is revealed. Then only the one that matches
            // a credit or ammo prize is shown.
            arsenalButton.gameObject.SetActive(false);
            creditsBar.gameObject.SetActive(false);
        }

        private void OnContinueButtonClicked()
        {
            if (IsAnimationActive)
                return;

            // The same button first starts the reward roll and, once the state is ShowReward,
            // closes the menu. Clicks made during any animation are dropped.
            if (currentState == MenuState.ShowStats)
                StartCoroutine(ProcessShowRewards());
            else
                StartCoroutine(ProcessHideMenu());
                
        }

        private void Update()
        {
            // Escape only advances from stats to rewards. In the reward phase it does nothing.
            if (Input.GetKeyDown(KeyCode.Escape) && currentState == MenuState.ShowStats && !IsAnimationActive)
            {
                StartCoroutine(ProcessShowRewards());
            }
        }

        private IEnumerator ProcessShowMenu()
        {
            IsAnimationActive = true;
            title.transform.localScale = new Vector3(0, 0, 1);
            HideContinueButton();
            raidStatsGroup.Init();
            rewardSlotsGroup.gameObject.SetActive(false);
            yield return ProcessShowFade(startMenuSprite);
            shine.color = new Color(1, 1, 1, 0);
            shine.DOFade(1f, 0.9f);
            shine.transform.localRotation = new Quaternion(0, 0, 0, 1);
            // The shine makes a linear 180-degree turn every 3.8 s and restarts forever. It has no
            // end, so it runs until ProcessHideMenu kills it.
            shineTweener = shine.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 180), 3.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart)
                .OnKill(() => {
                    shineTweener = null;
                });
            yield return ProcessHideFade();
            var titleShow = title.transform.DOScale(new Vector3(1f, 1f, 1), 0.25f);
            yield return titleShow.WaitForCompletion();
            yield return StartCoroutine(raidStatsGroup.ShowPanels(raidData));
            yield return ProcessShowContinueButton();
            IsAnimationActive = false;
        }

        private IEnumerator ProcessShowRewards()
        {
            IsAnimationActive = true;
            yield return ProcessShowFade(startMenuSprite);
            HideContinueButton();
            raidStatsGroup.Init();
            rewardSlotsGroup.gameObject.SetActive(true);
            spinCaption.color = new Color(1f, 1f, 1f, 0f);
            // The state flips to ShowReward before the roll finishes, while IsAnimationActive
            // still holds back the continue button.
            currentState = MenuState.ShowReward;
            ProcessHideFade();
            yield return StartCoroutine(ProcessAnimateReward());
            IsAnimationActive = false;
        }

        private IEnumerator ProcessAnimateReward()
        {
            // во время "туториала" для игрока генерируются только ящики
            bool tutorialGoldboxes = PlayerPrefsExtra.GetBool("Tutorial.data1", true) && !raidData.IsFarm;
            // The flag defaults to true, so the first non-farm win forces every slot to a gold box
            // and then clears the flag. Farm wins neither use nor clear it.
            if (tutorialGoldboxes)
                PlayerPrefsExtra.SetBool("Tutorial.data1", false);

            generatedItems.Clear();
            foreach (var slot in rewardSlots)
            {
                slot.IsAnimationActive = true;
            }

            for (var i = 0; i < rewardSlots.Count; i++)
            {
                // играем анимацию
                IngameItem.ItType chosenItem;
                // Outside the tutorial, a roll in 0..99 at or above goldboxChance gives a random
                // item. A roll below it gives the farm reward item on farm raids and a gold box
                // otherwise. With goldboxChance 30, rolls 0 to 29 (30 of 100) give the gold box or
                // the farm prize.
                if (tutorialGoldboxes)
                    chosenItem = IngameItem.ItType.Goldbox;
                else
                    chosenItem = UnityEngine.Random.Range(0, 100) >= goldboxChance ? Singleton<Items>.Instance.GetRandomItem(false).Type : raidData.IsFarm ? Singleton<GlobalParamsManager>.Instance.FarmWinRewardItemId : IngameItem.ItType.Goldbox;
                generatedItems.Add(chosenItem);
                string[] exceptSpritesNames = null;
                if(raidData.IsFarm)
                    exceptSpritesNames = new[] { "item_goldbox" };
                // Slot i spins for (i + 1) * 0.6 s, so three slots stop at 0.6, 1.2 and 1.8 s.
                // These coroutines run side by side and are not awaited here.
                StartCoroutine(rewardSlots[i].ProcessRotateIcons((i + 1) * 0.6f, chosenItem, exceptSpritesNames));

            }

            SoundManager.Instance.SlotRotate(1.8f);
            // Three selection sounds spaced 0.6 s apart line up with the three staggered slot
            // stops and the 1.8 s rotate sound.
            for (var i = 0; i < 3; i++)
            {
                SoundManager.Instance.SlotSelected();
                yield return new WaitForSeconds(0.6f);
            }


            foreach (var slot in rewardSlots)
            {
                yield return StartCoroutine(slot.ProcessRollSlot());
            }

            // Indexes 0 and 2 need at least three slots. The outer slots slide in to x = 0, pause
            // 0.1 s and slide back out to -38 and 38, as a short bump after every slot has rolled.
            var leftSlotTweener = rewardSlots[0].transform.DOLocalMoveX(0f, 0.15f);
            var rightSlotTweener = rewardSlots[2].transform.DOLocalMoveX(0f, 0.15f);
            yield return leftSlotTweener.WaitForCompletion();
            yield return rightSlotTweener.WaitForCompletion();

            yield return new WaitForSeconds(0.1f);

            leftSlotTweener = rewardSlots[0].transform.DOLocalMoveX(-38f, 0.15f);
            rightSlotTweener = rewardSlots[2].transform.DOLocalMoveX(38f, 0.15f);
            yield return leftSlotTweener.WaitForCompletion();
            yield return rightSlotTweener.WaitForCompletion();

            var fadeTweener = spinCaption.DOFade(1f, 0.1f);
            yield return fadeTweener.WaitForCompletion();

            // Slots become clickable only after the caption has faded in. The menu's own
            // IsAnimationActive stays true until ProcessShowRewards clears it.
            foreach (var slot in rewardSlots)
            {
                slot.IsAnimationActive = false;
            }
        }

        private void OnRewardSlotClicked(LevelCompleteSlot clickedSlot)
        {
            // The menu flag is set before the coroutine starts, so a second click on any slot is
            // ignored.
            if (!IsAnimationActive)
            {
                IsAnimationActive = true;
                StartCoroutine(ProcessShowSelectedReward(clickedSlot));
            }
        }

        float finalX, finalY;

        IEnumerator ProcessShowSelectedReward(LevelCompleteSlot clickedSlot)
        {
            // координаты, откуда будет брызгать флай-ап ресурсов на лут
            finalX = clickedSlot.gameObject.transform.localPosition.x + 16;
            // Y combines the group's local y with the slot's local y, while X uses only the slot's
            // own local x shifted by 16.
            finalY = rewardSlotsGroup.gameObject.transform.localPosition.y + clickedSlot.gameObject.transform.localPosition.y;

            // The prize is a random pick from the generated items, whichever slot was clicked. The
            // clicked slot then reveals that pick.
            finalItem = generatedItems[UnityEngine.Random.Range(0, generatedItems.Count)];

            foreach (var slot in rewardSlots)
            {
                slot.IsAnimationActive = true;
            }

            foreach (var slot in rewardSlots)
            {
                if (slot != clickedSlot)
                {
                    // The other slots hide one after another, each waiting for the previous one to
                    // finish.
                    yield return StartCoroutine(slot.HideSlot());
                }
            }

            yield return StartCoroutine(clickedSlot.ProcessSelectReward(finalItem));
            yield return ProcessShowContinueButton();

            // Only a credit prize or an ammo prize shows a destination widget. Gold boxes and
            // other kinds show neither.
            if (finalItem != IngameItem.ItType.Goldbox)
            {
                // First throws if no item in the catalogue has this type.
                var item = Singleton<Items>.Instance.GetAll().First(i => i.Type == finalItem);
                var itemKind = IngameItem.GetItemKind(item.Type);

                if (itemKind == IngameItem.ItKind.Credits)
                {
                    creditsBar.gameObject.SetActive(true);
                }
                else
                {
                    if (itemKind == IngameItem.ItKind.Ammo)
                    {
                        arsenalButton.gameObject.SetActive(true);
                        arsenalButton.Init(null, null, null, item);
                    }
               }
            }

            IsAnimationActive = false;
        }

        private IEnumerator ProcessHideMenu()
        {
            IsAnimationActive = true;
            if (finalItem == IngameItem.ItType.Goldbox)
            {
                // The prize is added to the player's stores only when this coroutine runs, on the
                // final continue.
                Singleton<GlobalInventory>.Instance.GoldBoxes++;
            }
            else
            {
                var item = Singleton<Items>.Instance.GetAll().First(i => i.Type == finalItem);
                var itemKind = IngameItem.GetItemKind(item.Type);
                if (itemKind == IngameItem.ItKind.Credits)
                {
                    // Credits and ammo both use finalX/finalY from the slot click as the origin of
                    // the flying icons, then wait 1 s for them before fading. For any other kind
                    // nothing is added here.
                    Singleton<Credits>.Instance.Value += Singleton<Items>.Instance.GetMoneyValue(item.Type);
                    flyingObjsManager.SpawnCredits(finalX, finalY);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    if (itemKind == IngameItem.ItKind.Ammo)
                    {
                        Singleton<GlobalInventory>.Instance.AddAmmo(item.GetAmmoType(), Singleton<Items>.Instance.GetAmmoValue(item.Type));

                        // The arsenal button gets the new total after AddAmmo, along with the
                        // amount just added.
                        arsenalButton.OnAmmoCntChanged(Singleton<GlobalInventory>.Instance.GetAmmo(item.GetAmmoType()), Singleton<Items>.Instance.GetAmmoValue(item.Type));
                        flyingObjsManager.SpawnAmmos(Singleton<Items>.Instance.GetAmmoValue(item.Type), finalX, finalY, item.GetAmmoType());
                        yield return new WaitForSeconds(1f);
                    }
                }
            }

            yield return ProcessShowFade(nextLevelSprite);

            // The sprite name is the mercenary type name in lowercase followed by its level
            // number, built before EndSession runs.
            string mercSpriteName = "unit_" + raidData.CurrentMerc.Type.ToString().ToLower() + raidData.CurrentMerc.Level;
            GameManager.Instance.EndSession();
            content.gameObject.SetActive(false);
            if (shineTweener != null)
            {
                shineTweener.Kill();
            }
            // The world map is told whether a farm raid or a normal raid was completed, and only
            // then does this menu close itself.
            var worldMapScreen = screenManager.ActivateScreen<WorldMapScreen>() as WorldMapScreen;
            worldMapScreen.Init(raidData.IsFarm ? WorldMapScreen.WorkMode.CompleteFarmRaid : WorldMapScreen.WorkMode.CompleteRaid, mercSpriteName);
            menuManager.CloseMenu<LevelCompleteMenu>();
            IsAnimationActive = false;
        }

        private void SendAnalytics()
        {
            // Matching analyticsTutorialLevel sends the tutorial completion event in addition to
            // the level end event.
            if(Singleton<PlayerProgressManager>.Instance.CurrentRaidId == analyticsTutorialLevel)
            {
                AnalyticsManager.Instance.TutorialCompletionEvent();
            }
            AnalyticsManager.Instance.LevelEndEvent(true, raidData);
        }

        /// <summary>
        /// Maps an ammo type to a weapon type. Melee and any unlisted type both give ScoutAxe.
        /// </summary>
        private Weapon.WpType getWpTypeFromAmmoType(IngameItem.AmmoType ammoType)
        {
            Weapon.WpType wpType = Weapon.WpType.ScoutAxe;
            switch (ammoType)
            {
                case IngameItem.AmmoType.Melee:
                    wpType = Weapon.WpType.ScoutAxe;
                break;            
                case IngameItem.AmmoType.Fuel:
                    wpType = Weapon.WpType.Chainsaw1;
                break;
                case IngameItem.AmmoType.PistolAmmo:
                    wpType = Weapon.WpType.Pistol1;
                break;
                case IngameItem.AmmoType.Shrapnel:
                    wpType = Weapon.WpType.Shotgun1;
                break;
                case IngameItem.AmmoType.ChaingunAmmo:
                    wpType = Weapon.WpType.Chaingun1;
                break;
                case IngameItem.AmmoType.Rocket:
                    wpType = Weapon.WpType.RocketLauncher1;
                break;
                case IngameItem.AmmoType.Plasma:
                    wpType = Weapon.WpType.Bfg1;
                break;
                default:
                break;
            }
            return wpType;
        }
    }
}
