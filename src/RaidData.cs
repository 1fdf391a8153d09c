/*
 * Holds the live state of one raid: the location and its randomly drawn map event, the merc and
 * its avatar, and the monster list. It also tracks the weapons and clip ammo loaded for this raid,
 * frozen weapon indices, the skill cooldown, and kill, room and money counters. The constructor
 * relies on a fixed order: the event is drawn and the avatar created before UpdateWeapons runs,
 * because UpdateWeapons reads both. Frozen weapons are stored as indices into CurrentWeapons, so
 * they refer to positions in the current weapon list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
	public class RaidData
	{
		public RaidData(Location location, Mercenarie merc, List<Pair<float,Monster>> monsters, bool isFarm)
		{
			CurrentLocation = location;
			// The event has to exist before UpdateWeapons at the end of the constructor, which
			// checks it for SuperArmor.
			GenerateEvent();
			CurrentMerc = merc;
			// The avatar is created before UpdateWeapons, which reads its current weapon and
			// switches it.
			CurrentAvatar = new PlayerAvatar(-1, CurrentMerc, this);
			CurrentAmmo = new List<int>();
			FrozenWeapon = new List<int>();

			Monsters = monsters;
			// The skill starts on full cooldown, so CanUsePerk stays false until DecreaseCoolDown
			// has run MaxSkillCooldown times (20 with the current merc value).
			CurrentSkillCooldown = MaxSkillCooldown;
			
			MonstersKilled = 0;
			MonstersCount = 0;
			RoomsCount = 0;
			RoomsExplored = 0;

			MoneyGathered = 0;
			MoneyMaxCanGather = 0;

			IsFarm = isFarm;

			UpdateWeapons();
		}

		public Location CurrentLocation { get; private set; }
		public List<Pair<float,Monster>> Monsters { get; private set; }
		public Mercenarie CurrentMerc { get; private set; }
		public PlayerAvatar CurrentAvatar { get; private set; }
		public List<Weapon> CurrentWeapons { get; private set; }
		public List<int> CurrentAmmo { get; private set; }
		public List<int> FrozenWeapon { get; private set; }

		public bool CanUsePerk 
		{
			get
			{
				return CurrentSkillCooldown == 0;
			}
		}
		public int CurrentSkillCooldown { get; private set; }
		public int MaxSkillCooldown
		{
			get
			{
				return CurrentMerc.SkillCooldown;
			}
		}

		public int MonstersKilled { get; private set; }
		public int MonstersCount { get; private set; }
		public int RoomsCount { get; private set; }
		public int RoomsExplored { get; private set; }
		public int MoneyGathered { get; private set; }
		public int MoneyMaxCanGather { get; set; }

		public MapEvent CurrentMapEvent { get; private set; }
		public bool UsedVideoAdsReload { get; private set; }
		public bool UsedVideoAdsSecondChance { get; private set; }
		public bool IsFarm { get; private set; }
		public int LevelNumber
		{
			get
			{
				return IsFarm ? Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId : Singleton<PlayerProgressManager>.Instance.CurrentRaidId;
			}
		}

		public void UpdateWeapons()
		{
			// Captured before the lists are rebuilt so the same Weapon object can be found again
			// and kept selected.
			Weapon currentWeapon = CurrentAvatar.CurrentWeapon;

			CurrentWeapons = new List<Weapon>();
			CurrentAmmo = new List<int>();

			if(CurrentMapEvent == MapEvent.SuperArmor)
			{
				// Under SuperArmor the cyborg weapon is the only one, with 0 clip ammo. This path
				// returns before ChangeWeapon, so the avatar's selection is left unchanged.
				CurrentAmmo.Add(0);
				CurrentWeapons.Add(Singleton<Weapons>.Instance.GetCyborgWeapon());
				return;
			}

			List<Weapon.WpType> weaponTypes = Singleton<GlobalInventory>.Instance.GetAllWeapons(CurrentMerc.Type);
			foreach(Weapon.WpType weaponType in weaponTypes)
			{
				// First throws if no weapon in Weapons has this type.
				Weapon weapon = Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weaponType);
				int availableAmmo = Singleton<GlobalInventory>.Instance.GetAmmo(weapon.AmmoType);		
				CurrentWeapons.Add(weapon);
				// The clip gets the smaller of inventory and capacity: 25 in stock with capacity
				// 10 loads 10, and 4 in stock loads 4.
				CurrentAmmo.Add(availableAmmo >= weapon.AmmoCapacity ? weapon.AmmoCapacity : availableAmmo);
			}
			
			int currentIndex = CurrentWeapons.IndexOf(currentWeapon);
			// Falls back to the merc's actual weapon when the previous weapon is not in the new
			// list, or when it uses limited ammo and the inventory has none left. If the fallback
			// is not in the list either, index 0 is used.
			if(currentIndex == -1 || currentWeapon != null && !currentWeapon.EndlessAmmo && Singleton<GlobalInventory>.Instance.GetAmmo(currentWeapon.AmmoType) <= 0)
			{
				Weapon actualWeapon = Singleton<GlobalInventory>.Instance.GetActualWeapon(CurrentMerc.Type);
				currentIndex = Mathf.Max(0, CurrentWeapons.IndexOf(actualWeapon));
			}

			CurrentAvatar.ChangeWeapon(currentIndex);
		}

		public void UseVideoAdsForReload()
		{
			UsedVideoAdsReload = true;
		}

		public void UseVideoAdsSecondChance()
		{
			UsedVideoAdsSecondChance = true;
		}

		public void IncreaseMonsterKills()
		{
			MonstersKilled++;
		}

		public void DecreaseMonsterKills()
		{
			MonstersKilled--;
		}

		public void IncreaseMoneyGathered(int value)
		{
			MoneyGathered += value;
		}

		public void IncreaseMonsterCount(int value)
		{
			MonstersCount += value;
		}

		public void IncreaseRoomsExplored()
		{
			RoomsExplored++;
		}

		public void IncreaseRoomCount(int value)
		{
			RoomsCount += value;
		}

		public void FreezeWeapon(int id)
		{
			FrozenWeapon.Add(id);
		}

		public void UnfreezeAllWeapons()
		{
			FrozenWeapon.Clear();
		}

		public void UnfreezeWeapon(int id)
		{
			FrozenWeapon.Remove(id);
		}

		public bool IsFreezedCurrentWeapon()
		{
			// The current weapon's position is checked against the frozen indices. A weapon
			// missing from the list gives -1.
			return FrozenWeapon.Contains(CurrentWeapons.IndexOf(CurrentAvatar.CurrentWeapon));
		}

		public void RestoreCooldown()
		{
			CurrentSkillCooldown = MaxSkillCooldown;
		}

		public void DecreaseCoolDown()
		{
			// The cooldown stops at 0, which is the value that makes CanUsePerk true.
			CurrentSkillCooldown = Mathf.Max(0, CurrentSkillCooldown - 1);
		}

		private void GenerateEvent()
		{
			CurrentMapEvent = DropManager<MapEvent>.GenerateDrop(CurrentLocation.EventsOnMap);
		}
	}
}
