using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Monsters of the "monsters" table with the player's unlocked and viewed ones, both saved to
    /// PlayerPrefs as B64X-encrypted strings.
    /// </summary>
    public class Monsters : Singleton<Monsters>, IConfigParser
    {
        private const string EncriptionPassword = "<monsters-encryption-password>";

        /// <summary>
        /// Unlocked with no save. There are more of them than active quests, so a new kill quest
        /// always finds a monster that no other quest targets.
        /// </summary>
        private static readonly Monster.MnType[] DefaultUnlockedMonsters =
        {
            Monster.MnType.Ghoul, Monster.MnType.Zombie, Monster.MnType.Spider, Monster.MnType.Ghost
        };

        private List<Monster> monsters;
        private List<Monster.MnType> unlockedMonsters;
        private List<Monster.MnType> viewedMonsters;

        public string TableKey { get; set; }

        public Monsters()
        {
        }

        /// <summary>
        /// Must be called before any other method; it loads the unlocked and viewed monsters.
        /// </summary>
        public void Init()
        {
            InitTableKey("monsters");
            monsters = new List<Monster>();
            unlockedMonsters = new List<Monster.MnType>();
            viewedMonsters = new List<Monster.MnType>();

            Load();
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public IEnumerable<Monster> GetAll()
        {
            return monsters;
        }

        public void Unlock(Monster.MnType monsterType)
        {
            if (!unlockedMonsters.Contains(monsterType))
            {
                unlockedMonsters.Add(monsterType);
                Save();
            }
        }

        public void UnlockAll()
        {
            foreach (Monster monster in monsters)
            {
                Unlock(monster.Type);
            }
        }

        public bool IsMonsterLocked(Monster.MnType monsterType)
        {
            return !unlockedMonsters.Contains(monsterType);
        }

        public bool IsMonsterViewed(Monster.MnType monsterType)
        {
            return viewedMonsters.Contains(monsterType);
        }

        public void MakeMonsterViewed(Monster.MnType monsterType)
        {
            if (!viewedMonsters.Contains(monsterType))
            {
                viewedMonsters.Add(monsterType);
                Save();
            }
        }

        /// <summary>
        /// Any monster of the table, locked or not.
        /// </summary>
        public Monster.MnType GetRandomMonster()
        {
            return monsters[UnityEngine.Random.Range(0, monsters.Count)].Type;
        }

        public Monster.MnType GetRandomUnlockedMonster()
        {
            return unlockedMonsters[UnityEngine.Random.Range(0, unlockedMonsters.Count)];
        }

        public Monster.MnType GetRandomUnlockedMonsterWithout(List<Monster.MnType> except)
        {
            List<Monster.MnType> allowed = unlockedMonsters.Where(m => !except.Contains(m)).ToList();
            return allowed[UnityEngine.Random.Range(0, allowed.Count)];
        }

        /// <summary>
        /// Columns: type, health, damage and the space-separated abilities ("none" for no ability).
        /// </summary>
        public void ParseLine(string[] parsed, string currentHeader)
        {
            Monster.MnType type = (Monster.MnType)Enum.Parse(typeof(Monster.MnType), parsed[0]);
            int health = Convert.ToInt32(parsed[1]);
            int damage = Convert.ToInt32(parsed[2]);
            List<Monster.AbilityType> abilities = new List<Monster.AbilityType>();
            if (parsed[3] != "none")
            {
                foreach (string ability in parsed[3].Split(' '))
                {
                    abilities.Add((Monster.AbilityType)Enum.Parse(typeof(Monster.AbilityType), ability));
                }
            }

            monsters.Add(new Monster(type, health, damage, abilities));
        }

        private void Save()
        {
            // Types are joined by spaces by name, e.g. "Ghoul Zombie", then encrypted.
            PlayerPrefs.SetString("Monsters.data1", B64X.Encrypt(string.Join(" ", unlockedMonsters.Select(m => m.ToString()).ToArray()), EncriptionPassword));
            PlayerPrefs.SetString("Monsters.data2", B64X.Encrypt(string.Join(" ", viewedMonsters.Select(m => m.ToString()).ToArray()), EncriptionPassword));
        }

        private void Load()
        {
            string data1 = PlayerPrefs.GetString("Monsters.data1", string.Empty);
            // With no save the default monsters are open. Nothing is written until the first
            // change.
            if (string.IsNullOrEmpty(data1))
            {
                unlockedMonsters.AddRange(DefaultUnlockedMonsters);
                return;
            }
            unlockedMonsters.AddRange(Parse(B64X.Decrypt(data1, EncriptionPassword)));

            string data2 = PlayerPrefs.GetString("Monsters.data2", string.Empty);
            viewedMonsters.AddRange(Parse(B64X.Decrypt(data2, EncriptionPassword)));
        }

        private IEnumerable<Monster.MnType> Parse(string data)
        {
            return data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => (Monster.MnType)Enum.Parse(typeof(Monster.MnType), s));
        }
    }
}
