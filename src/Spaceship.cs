using System;
using System.Collections.Generic;
using DeadShell.Analytics;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// The player's spaceship. The "spaceship" table has one line per level from 0 up: the total
    /// credits that reach the level and the seconds an exploration at that level takes. Credits
    /// put in raise the level; an exploration ends by time and waits for its reward to be taken.
    /// State is kept in PlayerPrefs.
    /// </summary>
    public class Spaceship : Singleton<Spaceship>, IConfigParser
    {
        public enum SpaceshipState
        {
            Free,
            Exploring,
            NeedTakeReward
        }

        public event Action OnNextLevelGained = () => {};
        public event Action OnExplorationStarted = () => {};
        public event Action OnExplorationNeedTakeReward = () => {};
        public event Action OnExplorationFinished = () => {};

        private List<int> levelCredits;

        public Spaceship()
        {
            InitTableKey("spaceship");
            levelCredits = new List<int>();
            LevelExploreTime = new List<int>();
            // Subscribed at construction, so the exploration clock runs on every game update.
            GameManager.Updated += OnUpdate;
        }

        public int CurrentLevel { get; private set; }
        public int CurrentCredits { get; private set; }
        public SpaceshipState State { get; private set; }
        public DateTime FinishExplorationTime { get; private set; }
        /// <summary>
        /// Explorations that have ended and whose reward is not yet taken.
        /// </summary>
        public int OnExplorationEndCounts { get; private set; }

        /// <summary>
        /// Exploration seconds, indexed by level.
        /// </summary>
        public List<int> LevelExploreTime { get; private set; }

        /// <summary>
        /// The credits that reached the current level.
        /// </summary>
        public int BaseCredits { get { return levelCredits[CurrentLevel]; } }
        public int NextLevelCredits { get { return levelCredits[CurrentLevel + 1]; } }
        public bool IsLastLevelReached { get { return CurrentLevel == levelCredits.Count - 1; } }

        public void AddCredits(int value)
        {
            CurrentCredits += value;
            if (!IsLastLevelReached && CurrentCredits >= NextLevelCredits)
            {
                CurrentLevel++;
                Singleton<Quests>.Instance.RegisterEvent(Quest.QtType.UpgradeSpaceship, 1);
                AnalyticsManager.Instance.SpaceShipUpgradeEvent(CurrentLevel);
                Save();
                OnNextLevelGained();
                return;
            }
            Save();
        }

        public void StartExploration()
        {
            State = SpaceshipState.Exploring;
            FinishExplorationTime = DateTime.Now.AddSeconds(LevelExploreTime[CurrentLevel]);
            Save();
            OnExplorationStarted();
        }

        public void RewardTaken()
        {
            State = SpaceshipState.Free;
            OnExplorationEndCounts--;
            Save();
            OnExplorationFinished();
        }

        private void OnUpdate()
        {
            if (State == SpaceshipState.Exploring && DateTime.Now >= FinishExplorationTime)
            {
                State = SpaceshipState.NeedTakeReward;
                OnExplorationEndCounts++;
                Save();
                OnExplorationNeedTakeReward();
            }
        }

        #region parsing
        public string TableKey
        {
            get; set;
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            levelCredits.Add(Convert.ToInt32(parsed[0]));
            LevelExploreTime.Add(Convert.ToInt32(parsed[1]));
        }

        private void Save()
        {
            PlayerPrefs.SetInt("Spaceship.data1", CurrentLevel);
            PlayerPrefs.SetInt("Spaceship.data2", CurrentCredits);
            PlayerPrefs.SetInt("Spaceship.data3", (int)State);
            PlayerPrefs.SetString("Spaceship.data4", FinishExplorationTime.ToBinary().ToString());
            PlayerPrefs.SetInt("Spaceship.data5", OnExplorationEndCounts);
        }

        /// <summary>
        /// A new player starts at level 0 with the ship free.
        /// </summary>
        public void Load()
        {
            CurrentLevel = PlayerPrefs.GetInt("Spaceship.data1", 0);
            CurrentCredits = PlayerPrefs.GetInt("Spaceship.data2", 0);
            State = (SpaceshipState)PlayerPrefs.GetInt("Spaceship.data3", (int)SpaceshipState.Free);
            string data4 = PlayerPrefs.GetString("Spaceship.data4", string.Empty);
            FinishExplorationTime = string.IsNullOrEmpty(data4) ? DateTime.Now : DateTime.FromBinary(Convert.ToInt64(data4));
            OnExplorationEndCounts = PlayerPrefs.GetInt("Spaceship.data5", 0);
        }
        #endregion
    }
}
