/*
 * Shows a rate-the-game prompt with a fading, endlessly spinning shine image, and closes itself
 * through the menu manager. Rating marks the profile as rated and opens a store link read from the
 * SDK properties store before closing; "not now" and the Escape key only close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using HeroCraftSDK;

namespace DeadShell
{
    public class RateGameMenu : CommonMenu
    {
        [SerializeField]
        private Image shine;
        [SerializeField]
        private Button notNowButton;
        [SerializeField]
        private Button rateNowButton;
        [SerializeField]
        private Button rateGreenButton;

        private void Start()
        {
            rateNowButton.onClick.AddListener(OnRateNowPressed);
            rateGreenButton.onClick.AddListener(OnRateNowPressed);
            notNowButton.onClick.AddListener(OnNotNowButtonPressed);

            // The shine starts fully transparent and fades in over 0.9 s. Meanwhile it turns half
            // a circle every 3.8 s at a constant speed, looping forever.
            shine.color = new Color(1, 1, 1, 0);
            shine.DOFade(1, 0.9f);
            shine.transform.localRotation = new Quaternion(0, 0, 0, 0);
            shine.transform.DOLocalRotate(new Vector3(0, 0, 180), 3.8f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)) OnNotNowButtonPressed();
        }

        private void OnRateNowPressed()
        {
            // The flag is set before the link is looked up, so the game counts as rated even when
            // no link is configured.
            PlayerProfile.GameWasRated = true;

            string marketUrl = null;

            marketUrl = HeroCraftSDK.API.Properties.Get("RATMEURL", string.Empty);

            // An empty or missing "RATMEURL" property skips opening a page, but the menu still
            // closes below.
            if (!string.IsNullOrEmpty(marketUrl)) Application.OpenURL(marketUrl);

            OnNotNowButtonPressed();
        }

        private void OnNotNowButtonPressed()
        {
            menuManager.CloseMenu<RateGameMenu>();
        }
    }
}
