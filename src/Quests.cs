/*
 * Keeps three active quests (MaxActiveQuests), generates new ones from weighted config entries,
 * advances their progress from game events and pays out rewards. ParseLine fills questInfo from
 * the quests table, which must happen before Load or GenerateQuest, since generation draws only
 * from those entries. Load fills ActualQuests from PlayerPrefs slots Quests.data1 to Quests.data3,
 * generating and saving any empty slot, and every progress change or reward rewrites the saved
 * slots. Completing a quest bumps stat and achievement counters and raises OnQuestCompleted.
 */
namespace DeadShell
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    public class Quests : Singleton<Quests>, IConfigParser
    {
        public const int MaxActiveQuests = 3;
        // База с шансами и минимальными характеристиками квеста.
        Dictionary<Quest.QtType, QuestInfo> questInfo;
        // Текущие квесты.
        public List<Quest> ActualQuests { get; private set; }

        /// <summary>
        /// Starts with an empty handler so it can be raised without subscribers.
        /// </summary>
        public event Action<Quest> OnQuestCompleted = x => { };

        public Quests()
        {
            InitTableKey("quests");
            ActualQuests = new List<Quest>();
            questInfo = new Dictionary<Quest.QtType, QuestInfo>();
        }

        public string TableKey
        {
            get; set;
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public void RegisterGatherAmmo(int ammoCount, IngameItem.AmmoType ammoType)
        {
            // Only incomplete GatherAmmo quests whose TargetType equals the ammo enum's integer
            // value advance; because incomplete quests are filtered first, completion side effects
            // run only on the call that turns IsCompleted from false to true.
            foreach (Quest quest in ActualQuests)
            {
                if (quest.Type == Quest.QtType.GatherAmmo && !quest.IsCompleted)
                {
                    if ((Int32)ammoType != quest.TargetType)
                        continue;

                    quest.IncreaseProgress(ammoCount);
                    if (quest.IsCompleted)
                    {
                        Singleton<StatManager>.Instance.TotalQuests++;
                        Singleton<AchievManager>.Instance.RegisterQuestComplete();

                        OnQuestCompleted(quest);
                    }

                    // Saves after each matching quest, so several matches in one call write the
                    // slots several times.
                    Save();
                }
            }
        }

        public bool IsQuestMonster(Monster.MnType monsterType)
        {
            foreach (Quest quest in ActualQuests)
                if (quest.Type == Quest.QtType.KillMonster)
                    if (quest.TargetType == (Int32)monsterType)
                        if (!quest.IsCompleted)
                            return true;

            return false;
        }

        public void RegisterMonsterKill(Monster.MnType monsterType)
        {
            foreach (Quest quest in ActualQuests)
                if (quest.Type == Quest.QtType.KillMonster && !quest.IsCompleted)
                    if (quest.TargetType == (Int32)monsterType)
                    {
                        quest.IncreaseProgress(1);
                        if (quest.IsCompleted)
                        {
                            Singleton<StatManager>.Instance.TotalQuests++;
                            Singleton<AchievManager>.Instance.RegisterQuestComplete();

                            OnQuestCompleted(quest);
                        }

                        Save();
                    }
        }

        /// <summary>
        /// Matches on quest type alone and ignores TargetType, so it suits types whose quests carry
        /// no target; value defaults to one step.
        /// </summary>
        public void RegisterEvent(Quest.QtType questType, Int32 value = 1)
        {
            foreach (Quest quest in ActualQuests)
                if (quest.Type == questType && !quest.IsCompleted)
                {
                    quest.IncreaseProgress(value);
                    if (quest.IsCompleted)
                    {
                        Singleton<StatManager>.Instance.TotalQuests++;
                        Singleton<AchievManager>.Instance.RegisterQuestComplete();

                        OnQuestCompleted(quest);
                    }
                    Save();
                }
        }

        /// <summary>
        /// Коллектор наград. Раздает награды за выполненный квест.
        /// </summary>
        public void GainRewardForQuest(Quest quest)
        {
            // Quests that are not completed are left alone and pay nothing.
            if (quest.IsCompleted)
            {
                // A reward of -1 marks a gold box quest, as set by GenerateQuest; any other value
                // is a credit amount.
                if (quest.Reward == -1)
                {
                    Singleton<GlobalInventory>.Instance.GoldBoxes++;
                    SoundManager.Instance.GoldcardTouched();
                }
                else
                    Singleton<Credits>.Instance.Value += quest.Reward;

                // The replacement goes into the same list slot, so it is saved under the same
                // Quests.data key as the quest it replaces.
                ActualQuests[ActualQuests.IndexOf(quest)] = GenerateQuest();
                Save();
            }
        }

        void Save()
        {
            // Slots are 1-based: list index 0 is saved as Quests.data1.
            for (int i = 0; i < ActualQuests.Count; ++i)
                Save(i+1);
        }
        void Save(int questId)
        {
            Quest quest = ActualQuests[questId - 1];
            // Fields are joined with spaces, matching the Split(' ') in Load.
            PlayerPrefs.SetString("Quests.data" + questId, quest.ToString(" "));
        }

        /// <summary>
        /// Load appends rather than replacing, so it assumes ActualQuests is empty when called.
        /// </summary>
        public void Load()
        {
            for (int i = 1; i <= MaxActiveQuests; ++i)
                Load(i);
        }

        void Load(int questId)
        {
            string str = PlayerPrefs.GetString("Quests.data" + questId, String.Empty);
            if (!String.IsNullOrEmpty(str))
            {
                ActualQuests.Add(new Quest(str.Split(' ')));
            }
            else
            {
                // A missing or empty slot gets a freshly generated quest, saved at once so the
                // next launch reads it back.
                ActualQuests.Add(GenerateQuest());
                Save(questId);
            }
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            // Columns are type name, drop chance, min progress, max progress, reward per progress
            // point and gold box chance; an unknown type name or a repeated type throws.
            Quest.QtType questType = (Quest.QtType)Enum.Parse(typeof(Quest.QtType), parsed[0]);
            Int32 dropChance = Convert.ToInt32(parsed[1]);
            Int32 minProgress = Convert.ToInt32(parsed[2]);
            Int32 maxProgress = Convert.ToInt32(parsed[3]);
            Int32 rewardPerProgressPt = Convert.ToInt32(parsed[4]);
            Int32 goldboxRewardChance = Convert.ToInt32(parsed[5]);

            // Gold box chance 10 gives a gold box for rolls 0..9, 10 of 100 values.
            questInfo.Add(questType, new QuestInfo(
                dropChance,
                minProgress,
                maxProgress,
                rewardPerProgressPt,
                goldboxRewardChance));
        }

        Quest GenerateQuest()
        {
            List<Pair<float, Quest.QtType>> drops = new List<Pair<float, Quest.QtType>>();

            foreach (KeyValuePair<Quest.QtType, QuestInfo> curQuestPair in questInfo)
            {
                // Проверим, есть ли уже квест такого типа.
                bool isAlreadyPresent = false;
                foreach (Quest quest in ActualQuests)
                {
                    // Дополнительное условие: проверка на отсутствие типа квеста KillMonster - чтобы не было монстров одинаковых
                    if (quest.Type == curQuestPair.Key && curQuestPair.Key != Quest.QtType.KillMonster)
                    {
                        isAlreadyPresent = true;
                        break;
                    }
                }

                if (!isAlreadyPresent)
                {
                    // Spaceship upgrade quests are not offered once the ship is at its last level.
                    if (curQuestPair.Key == Quest.QtType.UpgradeSpaceship && Singleton<Spaceship>.Instance.IsLastLevelReached)
                    {
                        continue;
                    }
                        
                    drops.Add(new Pair<float, Quest.QtType>(curQuestPair.Value.DropChance, curQuestPair.Key));
                }    
            }

            var type = DropManager<Quest.QtType>.GenerateDrop(drops);
            var info = questInfo[type];

            var target = 0;
            // Random.Range with ints excludes the upper bound, so the +1 makes MaxProgress
            // reachable: min 3 and max 5 give 3, 4 or 5.
            var progress = UnityEngine.Random.Range(info.MinProgress, info.MaxProgress+1);
            var reward = UnityEngine.Random.Range(0, 100) < info.GoldboxRewardChance
                ? -1
                : progress*info.RewardPerProgressPt;

            // Credit quests scale the goal after the reward is fixed: progress 4 at 25 per point
            // gives reward 100 and a goal of 400 credits.
            if (type == Quest.QtType.GatherCredits)
            {
                progress = progress * 100;
            }
            if (type == Quest.QtType.KillMonster)
            {
                // The monster draw receives the monsters already targeted by active kill quests;
                // quest types other than KillMonster and GatherAmmo keep target 0.
                target = (Int32)Singleton<Monsters>.Instance.GetRandomUnlockedMonsterWithout(GetMonstersInActiveQuests());
            }
            if (type == Quest.QtType.GatherAmmo)
            {
                target = (Int32)Singleton<Items>.Instance.GetRandomAmmo().GetAmmoType();
            }

            return new Quest(type, progress, reward, target);
        }

        /// <summary>
        /// Collects the targets of every KillMonster quest, completed or not.
        /// </summary>
        private List<Monster.MnType> GetMonstersInActiveQuests()
        {
            List<Monster.MnType> monsters = new List<Monster.MnType>();
            foreach (var quest in ActualQuests)
            {
                if (quest.Type == Quest.QtType.KillMonster)
                {
                    monsters.Add((Monster.MnType)quest.TargetType);
                }
            }

            return monsters;
        }
    }
}
