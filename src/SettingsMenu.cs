/*
 * Settings screen for music and sound volume, notifications, language cycling, and links to the
 * credits and stats menus. Start loads current values into the controls and then wires listeners.
 * Slider moves write straight back to SoundManager on a 0–10 slider scale. The notifications block
 * is hidden in premium builds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class SettingsMenu : CommonMenu
    {
        [SerializeField]
        private GameObject notifications;
        [SerializeField]
        private Button buttonBack;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Button buttonLang;  
        [SerializeField]
        private Button buttonCredits;
        [SerializeField]
        private Button buttonStats;
	    [SerializeField]
	    private Image langIcon;
        [SerializeField]
        private SpriteHolder langIconSpHolder;
        [SerializeField]
        private ToggleButton notificationsToggle;
        [SerializeField]
        private Slider musicVolumeSlider;
        [SerializeField]
        private Text musicVolumePercentText;
        [SerializeField]
        private Slider soundVolumeSlider;
        [SerializeField]
        private Text soundVolumePercentText;

        /// <summary>
        /// Converts between the 0–1 volume in SoundManager and the 0–10 slider. Stored volume 0.7
        /// becomes slider 7, and slider 7 shows "70%" and stores 0.7.
        /// </summary>
        private const float MaxVolumeSliderValue = 10f;
        private const float StepVolumeSliderValue = 10f;
        
        private void Start()
        {          
            // The listener is attached before the value is set, so the assignment's change event
            // can fill the percent text and push the volume back.
            musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
            musicVolumeSlider.value = Mathf.RoundToInt(SoundManager.Instance.MusicVolume * MaxVolumeSliderValue);
            
            soundVolumeSlider.onValueChanged.AddListener(OnSoundVolumeChanged);
            soundVolumeSlider.value = Mathf.RoundToInt(SoundManager.Instance.SoundVolume * MaxVolumeSliderValue);

            // The toggle gets its state before OnToggled is subscribed further down.
            notificationsToggle.IsToggled = NotificationManager.IsEnabled;

            buttonBack.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            buttonLang.onClick.AddListener(OnLangButtonClicked);
            buttonCredits.onClick.AddListener(OnCreditsButtonClicked);
           buttonStats.onClick.AddListener(OnStatsButtonClicked);
            
            notificationsToggle.OnToggled += OnNotificationsToggled;

            langIcon.sprite = langIconSpHolder.GetSprite("lang_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower() + "_icon");


            if(BuildConfiguration.Premium){
                notifications.SetActive(false);
            }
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
            menuManager.CloseMenu<SettingsMenu>();
        }

        private void OnLangButtonClicked()
        {
			// Cycles languages in enum order: Portuguese is treated as the last value and wraps to
			// English, and any other language moves to the next enum value. Adding a language
			// after Portuguese in the enum would leave it out of this cycle until the wrap
			// condition changes.
			LocalizationManager.Lang lang = Singleton<LocalizationManager>.Instance.CurrentLang;
			if (lang == LocalizationManager.Lang.Portuguese) {
            	lang = LocalizationManager.Lang.English;
			} else {
				lang++;
			}
			Singleton<LocalizationManager>.Instance.ChangeLang(lang);
			// The icon is read back from CurrentLang after ChangeLang rather than from the local
			// lang value. Sprite names follow "lang_<language>_icon" in lower case.
			langIcon.sprite = langIconSpHolder.GetSprite("lang_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower() + "_icon");
        }

        private void OnNotificationsToggled()
        {
            NotificationManager.IsEnabled = notificationsToggle.IsToggled;
        }
        
        private void OnCreditsButtonClicked()
        {
            menuManager.OpenMenu<CreditsMenu>();
        }

        private void OnStatsButtonClicked()
        {
            menuManager.OpenMenu<TotalProgressMenu>();
        }
        
        private void OnMusicVolumeChanged(float volume)
        {
            // A slider value of 10 gives "100%". The percent shown is rounded, while the stored
            // volume keeps the raw slider value divided by 10.
            musicVolumePercentText.text = Mathf.RoundToInt(volume * MaxVolumeSliderValue) + "%";
            SoundManager.Instance.MusicVolume = volume / MaxVolumeSliderValue;
        }

        private void OnSoundVolumeChanged(float volume)
        {
            soundVolumePercentText.text = Mathf.RoundToInt(volume * MaxVolumeSliderValue) + "%";
            SoundManager.Instance.SoundVolume = volume / MaxVolumeSliderValue;
        }
    }
}
