/*
 * Runs the defeat screen at the end of a raid. On Start it plays the game-over sound, reports a
 * failed level to analytics, lowers farm progress for farm raids and starts the show sequence. The
 * show and hide coroutines share IsAnimationActive, which blocks the continue button and Escape
 * while either is running. Hiding ends the session and replaces this menu with the main menu
 * behind a fade.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class GameOverMenu : CommonEndRaidMenu
    {
        [SerializeField] private Button continueButton;

        [SerializeField] private GameObject content;
        [SerializeField] private RaidStatsGroup raidStatsGroup;
        [SerializeField] private Sprite nextLevelSprite;
        [SerializeField] private Sprite startMenuSprite;
        [SerializeField] private Image title;
        [SerializeField] private SpriteHolder titleSpHolder;

        private RaidData raidData;

        private void Start()
        {
            title.sprite = titleSpHolder.GetSprite("gameover_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower());
            raidData = GameManager.Instance.GetRaidData();
            continueButton.onClick.AddListener(OnContinueButtonClicked);
            SoundManager.Instance.GameOver();
            StartCoroutine(ProcessShowMenu());
            DeadShell.Analytics.AnalyticsManager.Instance.LevelEndEvent(false, raidData);
            // Farm progress is cut to FarmFailDown percent and floored at FarmMinLevel. With id 20
            // and FarmFailDown 75, 20 * 0.75 gives 15, and the int cast truncates, so 9 gives 6.
            if(raidData.IsFarm) Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId = Mathf.Max(Singleton<GlobalParamsManager>.Instance.FarmMinLevel,
                (int)(Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId * (Singleton<GlobalParamsManager>.Instance.FarmFailDown/100f)));
        }


        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !IsAnimationActive)
            {
                StartCoroutine(ProcessHideMenu());
            }
        }

        private void OnContinueButtonClicked()
        {
            if(!IsAnimationActive)
                StartCoroutine(ProcessHideMenu());
        }

        private IEnumerator ProcessShowMenu()
        {
            IsAnimationActive = true;
            HideContinueButton();
            title.transform.localScale = new Vector3(0, 0, 1);
            yield return ProcessShowFade(startMenuSprite);
            // Content is enabled and the stat panels reset while the fade sprite covers the
            // screen, so the player does not see the switch.
            content.gameObject.SetActive(true);
            raidStatsGroup.Init();
            yield return ProcessHideFade();
            title.transform.localScale = new Vector3(0, 0, 1);
            var titleShow = title.transform.DOScale(new Vector3(1f, 1f, 1), 0.25f);
            yield return titleShow.WaitForCompletion();
            yield return StartCoroutine(raidStatsGroup.ShowPanels(raidData));
            yield return ProcessShowContinueButton();
            IsAnimationActive = false;
        }

        private IEnumerator ProcessHideMenu()
        {
            IsAnimationActive = true;
            yield return ProcessShowFade(nextLevelSprite);
            // The session ends only after the covering fade has finished.
            GameManager.Instance.EndSession();
            menuManager.CloseMenu<GameOverMenu>();
            menuManager.OpenMenu<MainMenu>();
            IsAnimationActive = false;
        }
    }
}
