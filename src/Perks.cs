namespace GameplaySimulation.SimpleMercs
{
    using System;
    using System.Collections.Generic;
    using DeadShell;
    using UnityEngine;

    /// <summary>
    /// Mercenary perks from the "perks" table, one line per perk: the value at each level from 0
    /// up, and the price of each step, so a perk has one price fewer than values.
    /// </summary>
    public class Perks : Singleton<Perks>, IConfigParser
    {
        public enum PerkType
        {
            Health,
            WeaponBonus,
            SkillCooldown
        }

        /// <summary>
        /// Values[perk][level] is the perk's value at that level, level 0 included.
        /// </summary>
        public Dictionary<PerkType, List<float>> Values { get; private set; }

        /// <summary>
        /// Costs[perk][level] is the price of the step from that level to the next.
        /// </summary>
        public Dictionary<PerkType, List<int>> Costs { get; private set; }

        public Perks()
        {
            InitTableKey("perks");
            Values = new Dictionary<PerkType, List<float>>();
            Costs = new Dictionary<PerkType, List<int>>();
        }

        public string TableKey
        {
            get; set;
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public int GetPerkMaxLevel(PerkType perk)
        {
            return Values[perk].Count - 1;
        }

        /// <summary>
        /// The value at the level, rounded as the mercenary applies it.
        /// </summary>
        public int GetActualValue(PerkType perk, int level)
        {
            return Mathf.RoundToInt(Values[perk][level]);
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            PerkType perk = (PerkType)Enum.Parse(typeof(PerkType), parsed[0]);

            List<float> values = new List<float>();
            foreach (var item in parsed[1].Split(' '))
            {
                values.Add(Convert.ToSingle(item));
            }

            List<int> costs = new List<int>();
            foreach (var item in parsed[2].Split(' '))
            {
                costs.Add(Convert.ToInt32(item));
            }

            Values.Add(perk, values);
            Costs.Add(perk, costs);
        }
    }
}
