/*
 * Credits screen. Both back buttons and Escape close it, the support text is hidden in premium
 * builds, and the version line is refilled each time the screen opens. The music button opens an
 * external album page, except in premium builds on Android or Tizen, where it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using HeroCraftSDK.API;

namespace DeadShell
{
    public class CreditsMenu : CommonMenu
    {
        [SerializeField]
        private Text Support;

        [SerializeField]
        private Button buttonBack;

        [SerializeField]
        private Button altBackButton;

        [SerializeField]
        private Button buttonMusic;
        
        [SerializeField]
        private Text version;

        private void Start()
        {
            buttonBack.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            buttonMusic.onClick.AddListener(OnMusicButtonClicked);

            if (BuildConfiguration.Premium)
            {
                Support.gameObject.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            string ver = string.Empty;
            // A missing version property gives an empty string, which is placed into the {0} slot
            // of the localized text.
            ver = HeroCraftSDK.API.Properties.Get("version", string.Empty);
            version.text = string.Format(Singleton<LocalizationManager>.Instance.Get("ui.credits.version"), ver);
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
            menuManager.CloseMenu<CreditsMenu>();
        }

        private void OnMusicButtonClicked()
        {
            // Only the premium build on these two platforms skips opening the page.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.TizenPlayer)
            {
                if (BuildConfiguration.Premium)
                {
                    return;
                }
            }
            Application.OpenURL("https://music.example/album/dead-shell-soundtrack");
        }
    }
}
