/*
 * Offers a second life during a nine-second countdown, either by watching a rewarded video or by
 * declining. The answer goes out through OnRestoredLife: the video result when the video ends, or
 * false on decline, back button or timeout. ProcessTimer runs the countdown and shine animation.
 * The startAds flag, set by the video button, stops the countdown from declining on the player's
 * behalf. Each outcome closes this menu before raising the event.
 */
using System.Collections;
using System.Collections.Generic;
using AdService;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class SecondLifeMenu : CommonMenu
    {
        [SerializeField]
        private Button noButton;
        [SerializeField]
        private Button videoAdsButton;
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private Image shine;
        [SerializeField]
        private Image title;
        [SerializeField]
        private Image digitImg;
        [SerializeField] private List<Sprite> sortedDigitSprites;
        [SerializeField]
        private SpriteHolder titleSpHolder;

        private Tweener shineTweener;
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check. The bool is true
        /// only when a rewarded video reports success.
        /// </summary>
        public  event System.Action<bool> OnRestoredLife = delegate {};
        private bool startAds;

        private void Start()
        {
            // The title sprite name comes from the current language, e.g. "label_continue_english"
            // for an English enum value.
            title.sprite = titleSpHolder.GetSprite("label_continue_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower());
            noButton.onClick.AddListener(OnNoButtonClicked);
            videoAdsButton.onClick.AddListener(OnVideoAdsButtonClicked);
            // Unsubscribed in OnDestroy, so a video ending after this menu is gone does not reach
            // it.
            RewardedVideo.Ended += OnRewardedVideoEnded;
            SoundManager.Instance.GameOver();
            StartCoroutine(ProcessTimer());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RewardedVideo.Ended -= OnRewardedVideoEnded;
        }

        private void Update()
        {
            // Back is ignored while the game waits for a rewarded video to show, so the player
            // cannot decline halfway into an ad.
            if (IsBackButtonPressed && !GameManager.Instance.IsRewardVideoShowWaiting)
            {
                OnNoButtonClicked();
            }
        }

        private IEnumerator ProcessTimer()
        {
            title.transform.localScale = new Vector3(0, 0, 1);

            shine.color = new Color(1, 1, 1, 0);
            shine.DOFade(1, 0.9f);
            shine.transform.localRotation = new Quaternion(0, 0, 0, 0);
            // The tweener reference clears itself when DOTween kills the loop.
            shineTweener = shine.transform.DOLocalRotate(new Vector3(0, 0, 180), 3.8f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1).OnKill(() => shineTweener = null);

            title.transform.DOScale(new Vector3(1, 1, 1), 0.25f);

            // Each second lowers count first and then shows sortedDigitSprites[count], so the
            // digits run from index 8 down to index 0. The list needs at least nine sprites.
            int count = 9;
            while ( count > 0 )
            {
                yield return new WaitForSeconds(1);
                // Checked after each one-second wait, so pressing the video button ends the
                // countdown on the next tick without declining.
                if (startAds)
                {
                    break;
                }
                --count;
                digitImg.sprite = sortedDigitSprites[count];
                digitImg.SetNativeSize();
            }

            // Only a countdown that ran out declines. After the video button, the outcome waits
            // for RewardedVideo.Ended.
            if (!startAds)
            {
                OnNoButtonClicked();
            }
        }

        private void OnRewardedVideoEnded(bool isSuccess)
        {
            menuManager.CloseMenu<SecondLifeMenu>();
            OnRestoredLife(isSuccess);
        }

        private void OnNoButtonClicked()
        {
            menuManager.CloseMenu<SecondLifeMenu>();
            OnRestoredLife(false);
        }

        private void OnVideoAdsButtonClicked()
        {
            // Set before showing the video so the countdown stops and the timeout decline cannot
            // fire while the ad plays.
            startAds = true;
            RewardedVideo.Show();
        }
    }
}
