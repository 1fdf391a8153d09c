/*
 * Top-level scene controller that wires screen, menu and rewarded-video events on Awake, starts
 * the HeroCraft SDK and decides how the game begins. After Start activates IntroScreen,
 * deactivation of that screen starts music and either opens the main menu flow or launches the
 * scripted first raid, depending on a stored tutorial flag. It owns the current RaidSession, which
 * InitSession must create before StartSession, EndSession or GetRaidData use it. Pausing saves
 * PlayerPrefs and schedules local reminder notifications; resuming cancels them.
 */
namespace DeadShell
{
    using AdService;
    using DeadShell.Analytics;
    using HeroCraftSDK.API;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so Instance is null until this component has woken.
        /// </summary>
        private static GameManager instance;

        [SerializeField]
        private MenuManager menuManager;
        [SerializeField]
        private ScreenManager screenManager;
        [SerializeField]
        private GameObject fpsDebugLabel;

        private RaidSession raidSession;

        private GameStartType startType;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw.
        /// </summary>
        public static event Action Updated = () => { };
        public static event Action<Boolean> Paused = a => { };

        public RaidData GetRaidData()
        {
            return raidSession.Data;
        }

        public static GameManager Instance
        {
            get
            {
                return instance;
            }
        }

        public void InitSession(RaidData data)
        {
            raidSession = new RaidSession(data, screenManager, menuManager);
        }

        public void StartSession()
        {
            raidSession.Start();
        }

        /// <summary>
        /// True from the start of a rewarded video until it ends, while LoadingAdMenu is shown.
        /// </summary>
        public bool IsRewardVideoShowWaiting { get; private set; }

        public void EndSession()
        {
            raidSession.End();
        }




        void Awake()
        {
            // These subscriptions are removed in OnDestroy, so the static video events do not keep
            // calling a destroyed manager.
            screenManager.OnScreenDeactivated += OnScreenDeactivated;
            RewardedVideo.Started += OnRewardedVideoStart;
            RewardedVideo.Ended += OnRewardedVideoEnded;

            PlayerPrefs.SetString("Game.version", BuildConfiguration.CurrentVersion);

            instance = this;
            PlayerProfile.LaunchCount++;

            // The callback is registered before Initialize so it is in place when initialization
            // reports its result.
            Core.RegisterInitCallback(InitializeCallBack);
            Core.Initialize(string.Empty, false, 24, 10, 59, true, false);

            if (PlayerProfile.EndlessEnergy)
                PlayerProfile.AdsLocked = true;

            // StartFirstRaid writes this flag as 1, so only a launch before any first raid takes
            // the FirstRaid path.
            if (PlayerPrefs.GetInt("Tutorial1.passed", 0) == 1)
                startType = GameStartType.NormalStart;
            else
                startType = GameStartType.FirstRaid;

            if (BuildConfiguration.Release)
                fpsDebugLabel.SetActive(false);

            NotificationManager.CancelAllNotifications();
        }

        private void OnDestroy()
        {
            screenManager.OnScreenDeactivated -= OnScreenDeactivated;
            RewardedVideo.Started -= OnRewardedVideoStart;
            RewardedVideo.Ended -= OnRewardedVideoEnded;
        }

        public void InitializeCallBack(Boolean initResult)
        {
            // Shop and social setup run only after a successful SDK initialization.
            if (!initResult)
            {
                Debug.LogError("GameManager error: Cannot iniitialize HCSDK.");
                return;
            }
            Singleton<ShopHandler>.Instance.Init();
            Singleton<SocialManager>.Instance.Init();
        }

        public void NormalStart()
        {
            menuManager.OpenMenu<MainMenu>();

            if (Singleton<DailyRewards>.Instance.CanTakeReward())
            {
                menuManager.OpenMenu<DailyRewardMenu>();
            }

            // Awake has already incremented LaunchCount, so the rate prompt waits for a later
            // counted launch.
            if (!PlayerProfile.GameWasRated && PlayerProfile.LaunchCount > 1)
                menuManager.OpenMenu<RateGameMenu>();
        }

        public void StartFirstRaid()
        {
            // First throws InvalidOperationException if the config has no location 1, no Trooper
            // or no Ghoul.
            Location loc = Singleton<Locations>.Instance.GetAll().First(l => l.Id == 1);
            Mercenarie merc = Singleton<Mercenaries>.Instance.GetAll().First(m => m.Type == Mercenarie.MercType.Trooper);
            var botSpawns = new List<Pair<float, Monster>>();
            botSpawns.Add(new Pair<float, Monster>(100f, Singleton<Monsters>.Instance.GetAll().First(m => m.Type == Monster.MnType.Ghoul)));

            InitSession(new RaidData(loc, merc, botSpawns, false));
            // These calls act on the new session's data, so they must follow InitSession.
            raidSession.Data.UseVideoAdsSecondChance();
            raidSession.Data.UseVideoAdsForReload();

            // The flag is set when the first raid starts rather than when it ends.
            PlayerPrefs.SetInt("Tutorial1.passed", 1);

            menuManager.OpenMenu<LoadingMapMenu>();
        }

        private void Start()
        {
            screenManager.ActivateScreen<IntroScreen>();
        }

        private void Update()
        {
            Updated();

            // Debug menu access exists only outside release builds and is not reopened while open:
            // five simultaneous touches on mobile, or left Ctrl, left Alt and C held together.
            if (!BuildConfiguration.Release && !menuManager.IsOpenedMenu<DebugMenu>()) {
                if (Application.isMobilePlatform && UnityEngine.Input.touchCount == 5) {
                    menuManager.OpenMenu<DebugMenu>();
                } else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.C)) {
                    menuManager.OpenMenu<DebugMenu>(); 
                }
            }
        }

        private void OnScreenDeactivated(CommonScreen screen)
        {
            // Only the intro screen's deactivation drives the start flow; other screens are
            // ignored here.
            if (screen is IntroScreen)
            {
                SoundManager.Instance.PlayMusic();
                if (startType == GameStartType.NormalStart)
                    NormalStart();
                else
                    StartFirstRaid();
            }
        }

        void OnApplicationPause(bool pause)
        {
            Paused(pause);

            // Prefs are saved on pause because a mobile app may be killed in the background
            // without another callback.
            if (pause)
            {
                PlayerPrefs.Save();
                SendNotifications();
            }
            else
            {
                // Resuming cancels everything, so reminders only fire while the app stays in the
                // background.
                NotificationManager.CancelAllNotifications();
            }
        }

        private void SendNotifications()
        {
            // Launch reminders are rescheduled on every pause, at 1, 3, 7 and 14 days from that
            // moment.
            NotificationManager.SendNotification("notification.launchreminder_1day", TimeSpan.FromDays(1));
            NotificationManager.SendNotification("notification.launchreminder_3day", TimeSpan.FromDays(3));
            NotificationManager.SendNotification("notification.launchreminder_7day", TimeSpan.FromDays(7));
            NotificationManager.SendNotification("notification.launchreminder_14day", TimeSpan.FromDays(14));

            if (Singleton<Spaceship>.Instance.State == Spaceship.SpaceshipState.Exploring)
            {
                // Delay until the exploration finishes, measured against local time.
                var timeSpan = Singleton<Spaceship>.Instance.FinishExplorationTime - DateTime.Now;
                if (NotificationManager.CanSendAdvancedNotification)
                {
                    // For level 2 the picture is spaceship_level_2.png, and the same level indexes
                    // LevelExploreTime.
                    string pictureFilename = "spaceship_level_" + Singleton<Spaceship>.Instance.CurrentLevel + ".png";
                    int time = Singleton<Spaceship>.Instance.LevelExploreTime[Singleton<Spaceship>.Instance.CurrentLevel];
                    NotificationManager.SendAdvancedNotification("notification.explorationended", timeSpan, pictureFilename, "spaceShipFirstArrive", time);
                }
                else
                {
                    NotificationManager.SendNotification("notification.explorationended", timeSpan);
                }
            }

            // No energy reminder when energy is already full or endless.
            if (!Singleton<EnergyManager>.Instance.IsEnergyFilled && !PlayerProfile.EndlessEnergy)
            {
                var ts = TimeSpan.FromSeconds(Singleton<EnergyManager>.Instance.GetSecondsToFillEnergy());
                NotificationManager.SendNotification("notification.energyrestored", ts);
            }
        }

        private void OnRewardedVideoStart()
        {
            IsRewardVideoShowWaiting = true;
            menuManager.OpenMenu<LoadingAdMenu>();
        }

        private void OnRewardedVideoEnded(Boolean isSuccess)
        {
            // The loading menu closes and the flag clears whether the video succeeded or not.
            menuManager.CloseMenu<LoadingAdMenu>();
            IsRewardVideoShowWaiting = false;
        }
    }
}
