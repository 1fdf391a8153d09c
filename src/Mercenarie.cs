/*
 * Models one mercenary: its type, unlock flag, level from 1 to 4, and levels for three perks.
 * Health and axe damage come from per-level tables indexed by Level-1. Health, skill repeat chance
 * and bonus damage also look up the Perks singleton, indexed by the merc's current perk level.
 * Init reads a saved row and ToString writes the same column layout back, so the two must change
 * together. GetAvailableUpgradeCount checks perk costs against the Credits singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using Perks = GameplaySimulation.SimpleMercs.Perks;

namespace DeadShell
{
	public class Mercenarie
	{
		public const int MinLevel = 1;
		public const int MaxLevel = 4;	
		
		/// <summary>
		/// Both tables are indexed by Level-1, so each needs an entry for every level up to
		/// MaxLevel. Init can also set a Level outside 1..4.
		/// </summary>
		private List<int> mercLevelHealth;
		private List<int> mercLevelAxeDamage;

		public Mercenarie(MercType type, int health, List<int> levelHealth, List<int> levelAxeDamage)
		{
			Type = type;
			BaseHealth = health;
			mercLevelHealth = levelHealth;
			mercLevelAxeDamage = levelAxeDamage;
			Level = MinLevel;
			// All three perks start at level 0, and these three keys are the only ones
			// GetAvailableUpgradeCount iterates.
			PerkLevels = new Dictionary<Perks.PerkType, int> { { Perks.PerkType.Health, 0 }, 
				{ Perks.PerkType.WeaponBonus, 0 }, { Perks.PerkType.SkillCooldown, 0 }};
		}

        public enum MercType
        {
			Commandos,
			Trooper,
			HellStriker,
			Deltasquad,
			DeltaScout,
			Scout,
			Medic,
			Sniper
		}

		public Dictionary<Perks.PerkType, int> PerkLevels { get; private set; }
		public MercType Type { get; private set; }
		public bool IsUnlocked { get; private set; }
		public int Level { get; private set; }

		public int BaseHealth { get; private set; }
		public int Health
		{
			get
          	{
             	// Example: base 100, a health perk value of 12.4 at the current perk level (rounds
             	// to 12), and a level-2 table entry of 30 give 142.
             	return BaseHealth + Mathf.RoundToInt(Singleton<Perks>.Instance.Values[Perks.PerkType.Health][PerkLevels[Perks.PerkType.Health]])
					 	+ mercLevelHealth[Level-1];
          	}
		}
		public int SkillCooldown
		{
			get
          	{
             	// A fixed 20 that does not read the perks. RaidData uses it as the full skill
             	// cooldown.
             	return 20;
          	}
		}
		public float SkillRepeatChance
		{
			get
          	{
             	// The perk table holds a percentage, so a value of 25 becomes 0.25.
             	return Singleton<Perks>.Instance.Values[Perks.PerkType.SkillCooldown][PerkLevels[Perks.PerkType.SkillCooldown]]/100f;
          	}
		}
		public int BonusDamage
		{
			get
          	{
             	return Mathf.RoundToInt(Singleton<Perks>.Instance.Values[Perks.PerkType.WeaponBonus][PerkLevels[Perks.PerkType.WeaponBonus]]);
          	}
		}

		public int AxeDamage
		{
			get
          	{
             	return mercLevelAxeDamage[Level-1];
          	}
		}

		public int AxeDamageDiff
		{
			get
          	{
             	// At level 1 the full first entry is returned. Above that it is the gain over the
             	// previous level, e.g. table [5, 8, 12, 15] at level 3 gives 12 - 8 = 4.
             	return Level == MinLevel ? mercLevelAxeDamage[Level-1] : mercLevelAxeDamage[Level-1] - mercLevelAxeDamage[Level-2];
          	}
		}

		public int HealthDiff
		{
			get
          	{
             	return Level == MinLevel ? mercLevelHealth[Level-1] : mercLevelHealth[Level-1] - mercLevelHealth[Level-2];
          	}
		}

		public void Init(string[] parsed)
		{
			// Column 0 (type) is not read here, and column 3 is skipped. Column 1 is an integer
			// where any nonzero value means unlocked.
			IsUnlocked = System.Convert.ToBoolean(System.Convert.ToInt32(parsed[1]));	
			PerkLevels[Perks.PerkType.Health] = System.Convert.ToInt32(parsed[2]);
			PerkLevels[Perks.PerkType.WeaponBonus] = System.Convert.ToInt32(parsed[4]);
			PerkLevels[Perks.PerkType.SkillCooldown] = System.Convert.ToInt32(parsed[5]);

			// Rows with only six columns have no level and default to MinLevel. A level in column
			// 6 is taken as-is, without clamping to MaxLevel.
			if(parsed.Length < 7)
				Level = MinLevel;
			else
				Level = System.Convert.ToInt32(parsed[6]);
		}

		public bool IsFavoriteWeapon(Weapon.WpType weaponType)
		{
			// Each weapon family marks one merc type as its favourite. Rocket launchers, Bfgs and
			// every axe except DeltaScoutAxe are nobody's favourite.
			switch(weaponType)
			{
				case Weapon.WpType.Chainsaw1:
				case Weapon.WpType.Chainsaw2:
				case Weapon.WpType.Chainsaw3:
				case Weapon.WpType.Chainsaw4:
				{
					return Type == Mercenarie.MercType.Medic;
				}
				case Weapon.WpType.Rifle1:
				case Weapon.WpType.Rifle2:
				case Weapon.WpType.Rifle3:
				case Weapon.WpType.Rifle4:
				{
					return Type == Mercenarie.MercType.Trooper;
				}
				case Weapon.WpType.Plasmagun1:
				case Weapon.WpType.Plasmagun2:
				case Weapon.WpType.Plasmagun3:
				case Weapon.WpType.Plasmagun4:
				{
					return Type == Mercenarie.MercType.Deltasquad;
				}
				case Weapon.WpType.Chaingun1:
				case Weapon.WpType.Chaingun2:
				case Weapon.WpType.Chaingun3:
				case Weapon.WpType.Chaingun4:
				case Weapon.WpType.CyborgChaingun:
				{
					return Type == Mercenarie.MercType.HellStriker;
				}
				case Weapon.WpType.SniperRifle1:
				case Weapon.WpType.SniperRifle2:
				case Weapon.WpType.SniperRifle3:
				case Weapon.WpType.SniperRifle4:
				{
					return Type == Mercenarie.MercType.Sniper;
				}
				case Weapon.WpType.Pistol1:
				case Weapon.WpType.Pistol2:
				case Weapon.WpType.Pistol3:
				case Weapon.WpType.Pistol4:
				{
					return Type == Mercenarie.MercType.Scout;
				}
				case Weapon.WpType.Shotgun1:
				case Weapon.WpType.Shotgun2:
				case Weapon.WpType.Shotgun3:
				case Weapon.WpType.Shotgun4:
				{
					return Type == Mercenarie.MercType.Commandos;
				}
				case Weapon.WpType.DeltaScoutAxe:
				{
					return Type == Mercenarie.MercType.DeltaScout;
				}
				default:
				{
					return false;
				}
			}
		}

		public int GetAvailableUpgradeCount()
		{
			int count = 0;
			foreach(KeyValuePair<Perks.PerkType, int> perk in PerkLevels)
			{
				// Perks already at max level are skipped before Costs is indexed, so the cost
				// lookup by current level only happens below max.
				if(perk.Value == Singleton<Perks>.Instance.GetPerkMaxLevel(perk.Key))
				{
					continue;
				}

				// Each perk is checked against the full credit balance on its own. With 100
				// credits and two perks costing 80 each, the count is 2.
				if(Singleton<Perks>.Instance.Costs[perk.Key][perk.Value] <= Singleton<Credits>.Instance.Value)
				{
					count++;
				}
			}

			return count;
		}

		public string ToString(string separator)
		{
			// Columns are type as int, unlocked as 0/1, health perk, a literal 0, weapon bonus,
			// skill cooldown and level. These match the indices Init reads (1, 2, 4, 5, 6).
			return (int)Type + separator + System.Convert.ToInt32(IsUnlocked) + separator + 
				PerkLevels[Perks.PerkType.Health] + separator + 0 + separator + 
				PerkLevels[Perks.PerkType.WeaponBonus] + separator + PerkLevels[Perks.PerkType.SkillCooldown] + separator +
				Level;
		}

		public void Unlock()
		{
			IsUnlocked = true;
		}

		public void LevelUp()
		{
			// Calling LevelUp at MaxLevel does nothing.
			if(Level < MaxLevel)
			{
				Level++;
			}
		}
	}
}
