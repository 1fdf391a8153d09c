/*
 * Keeps the player's persistent inventory: an encrypted gold box count, shared weapon and ammo
 * stacks of type and count, and a weapon list per mercenary type. Init must run first, because it
 * creates the collections and fills them from PlayerPrefs. Each mutating call then rewrites only
 * its own section with B64X under the password constant. Ammo and weapons are stored as
 * space-separated "Name*count" entries. Mercenary lists go under one key per mercenary, plus an
 * index key naming them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace DeadShell 
{
	public class GlobalInventory : Singleton<GlobalInventory> {
		private const string EncriptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER";

		private List<Pair<IngameItem.AmmoType, int>> ammo;
		private List<Pair<Weapon.WpType, int>> weapons;
		private Dictionary<Mercenarie.MercType, List<Weapon.WpType>> mercWeapons;
		/// <summary>
		/// Kept encrypted in memory as well as in storage; GoldBoxes decrypts it on every read.
		/// </summary>
		private string goldBoxes;

		public event Action<int> OnGoldBoxesChanged = (i) => {};

		public GlobalInventory(){}

		/// <summary>
		/// Initialize 
		/// </summary>
		public void Init()
		{
			ammo = new List<Pair<IngameItem.AmmoType, int>>();
			weapons = new List<Pair<Weapon.WpType, int>>();
			mercWeapons = new Dictionary<Mercenarie.MercType, List<Weapon.WpType>>();
			Load();
		}

		public int GoldBoxes { 
			get { return Convert.ToInt32(B64X.Decrypt(goldBoxes, EncriptionPassword)) ; }
			set { 
				// Setting the value re-encrypts it, notifies listeners with the plain number and
				// persists it immediately.
				goldBoxes = B64X.Encrypt(value.ToString(), EncriptionPassword); 
				OnGoldBoxesChanged(value);
				SaveGoldboxes();
			}
		}
			
		public IEnumerable<Pair<Weapon.WpType, int>> GetWeapons()
		{
			return weapons;
		}

		public void AddWeapon(Mercenarie.MercType merc, Weapon.WpType weapon)
		{
			if (mercWeapons.ContainsKey(merc))
				mercWeapons[merc].Add(weapon);
			else
				mercWeapons.Add(merc, new List<Weapon.WpType> { weapon });

			SaveMercsData();
		}

		public List<Weapon.WpType> GetAllWeapons(Mercenarie.MercType merc)
		{
			return mercWeapons.ContainsKey(merc) ? mercWeapons[merc] : new List<Weapon.WpType>();
		}

		public bool HaveWeapons(Mercenarie.MercType mercType)
		{
			// True when any shared weapon exists, or when this mercenary holds more than one
			// weapon of its own.
			return GetWeapons().ToList().Count > 0 || GetAllWeapons(mercType).Count > 1;
		}

		/// <summary>
		/// Returns the first weapon in the mercenary's list that uses ammo and has some left.
		/// Failing that, it returns the last endless-ammo weapon in the list. The mercenary must
		/// own at least one weapon of either kind.
		/// </summary>
		public Weapon GetActualWeapon(Mercenarie.MercType merc)
		{
			var weapons = new List<Weapon>();
			var wpTypes = GetAllWeapons(merc);
			int index = -1, endInd = -1;

			foreach (var weaponType in wpTypes)
			{
				var iWeapon = Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weaponType);
				var ammoCount = GetAmmo(iWeapon.AmmoType);
				weapons.Add(iWeapon);
				if (iWeapon.EndlessAmmo)
					endInd = weapons.IndexOf(iWeapon);
				else if (index == -1 && ammoCount > 0) 
					index = weapons.IndexOf(iWeapon);
			}
			return weapons[index != -1 ? index : endInd];
		}

		public void AddAmmo(IngameItem.AmmoType ammoType, int count)
		{
			// Pair entries are updated in place, so adding to an existing stack changes the list
			// entry directly.
			Pair<IngameItem.AmmoType, int> ammoInstance = ammo.FirstOrDefault (i => i.X == ammoType);
			if (ammoInstance == null)
				ammo.Add(new Pair<IngameItem.AmmoType, int>(ammoType, count));
			else
				ammoInstance.Y += count;

			// The quest hook is told the added count, not the new total.
			Singleton<Quests>.Instance.RegisterGatherAmmo(count, ammoType);
			SaveAmmo();
		}
		public int GetAmmo(IngameItem.AmmoType ammoType)
		{
			Pair<IngameItem.AmmoType, int> ammoInstance = ammo.FirstOrDefault (i => i.X == ammoType);
			return ammoInstance == null ? 0 : ammoInstance.Y;
		}
		public void DecAmmo(IngameItem.AmmoType ammoType, int count)
		{
			Pair<IngameItem.AmmoType, int> ammoInstance = ammo.FirstOrDefault (i => i.X == ammoType);
			if (ammoInstance != null)
				ammoInstance.Y = Mathf.Max(ammoInstance.Y - count, 0);
			SaveAmmo();
		}

		public void AddWeapon(Weapon.WpType weapon)
		{
			Pair<Weapon.WpType, int> weaponInstance = weapons.FirstOrDefault (i => i.X == weapon);
			// Each type keeps a single entry whose count is the number of copies owned.
			if (weaponInstance == null)
				weapons.Add(new Pair<Weapon.WpType, int>(weapon, 1));
			else
				weaponInstance.Y++;

			SaveWeapon();
			Singleton<AchievManager>.Instance.RegisterNewWeapon();
		}
		public void RemoveWeapon(Weapon.WpType wpType)
		{
			Pair<Weapon.WpType, int> weaponInstance = weapons.FirstOrDefault (i => i.X == wpType);
			if (weaponInstance != null)
			{
				weaponInstance.Y--;
				// An entry that reaches zero is dropped, so the saved string holds no zero-count
				// weapons.
				if (weaponInstance.Y == 0)
					weapons.Remove(weaponInstance);
			}
			SaveWeapon();
		}
		public void RemoveWeapon(Mercenarie.MercType merc, Weapon.WpType weapon)
		{
			// The mercenary must already have an entry, because the dictionary indexer throws
			// KeyNotFoundException otherwise. List.Remove drops only the first matching weapon.
			mercWeapons[merc].Remove(weapon);
			SaveMercsData();
		}

		private void SaveGoldboxes() {
			PlayerPrefs.SetString("GlobalInventory.data1", goldBoxes);
		}
		private void SaveAmmo()
		{
			PlayerPrefs.SetString(
				"GlobalInventory.data2", 
				B64X.Encrypt (string.Join(" ", ammo.Select(i => i.X + "*" + i.Y).ToArray()) , EncriptionPassword)
			);
		}
		private void SaveWeapon()  
		{
			PlayerPrefs.SetString(
				"GlobalInventory.data3", 
				B64X.Encrypt (string.Join(" ", weapons.Select(i => i.X + "*" + i.Y).ToArray()), EncriptionPassword)
			);
		}
		private void SaveMercsData()  
		{
			List<string> merLst = new List<string> ();

			// Each mercenary's list goes under "GlobalInventory." plus its lowercased type name.
			// The index under data4 then records which of those keys LoadMercsData should read.
			foreach (var mercEntry in mercWeapons)
			{
				merLst.Add(mercEntry.Key.ToString());
				PlayerPrefs.SetString(
					"GlobalInventory." + mercEntry.Key.ToString().ToLower(), 
					B64X.Encrypt( string.Join(" ", mercEntry.Value.Select(w => w.ToString()).ToArray()), EncriptionPassword)
				);
			}

			PlayerPrefs.SetString(
				"GlobalInventory.data4", 
				B64X.Encrypt( string.Join(" ", merLst.ToArray()), EncriptionPassword)
			);
		}

		private void Load()
		{
			string data1 = PlayerPrefs.GetString("GlobalInventory.data1", string.Empty);

			// Load Gold boxes
			if (!string.IsNullOrEmpty(data1))
			{
				// The stored string is kept still encrypted. A missing value becomes an encrypted
				// "0", so GoldBoxes reads 0 on a first run.
				goldBoxes = data1;
			}
			else goldBoxes = B64X.Encrypt("0", EncriptionPassword);

			LoadAmmo();
			LoadWeapons();
			LoadMercsData();
		}

		private void LoadAmmo()
		{
			string data2 = PlayerPrefs.GetString("GlobalInventory.data2", string.Empty);

			if (!string.IsNullOrEmpty(data2))
			{
				string[] splited = B64X.Decrypt( data2 , EncriptionPassword).Split(' ');

				foreach (string entry in splited)
				{
					string[] itemInfo = entry.Split('*');

					// Enum.Parse reads the enum name that SaveAmmo wrote through string
					// concatenation.
					ammo.Add(new Pair<IngameItem.AmmoType, int>((IngameItem.AmmoType)Enum.Parse(typeof(IngameItem.AmmoType), itemInfo[0]), Convert.ToInt32(itemInfo[1])));
				}
			}
		}

		private void LoadMercsData()
		{
			string data = PlayerPrefs.GetString("GlobalInventory.data4", string.Empty);
			if (!string.IsNullOrEmpty(data))
			{
				string[] mercs = B64X.Decrypt( data , EncriptionPassword).Split(' ');

				// Empty lists are created first so that LoadMercWeapons can add to
				// mercWeapons[merc] without a key check.
				foreach (string merc in mercs)
					mercWeapons.Add((Mercenarie.MercType)Enum.Parse(typeof(Mercenarie.MercType), merc), new List<Weapon.WpType>());
			}

			// Every mercenary found in the index, and only those, gets its weapon key read.
			foreach (var m in mercWeapons)
				LoadMercWeapons(m.Key);
		}

		private void LoadMercWeapons(Mercenarie.MercType merc)
		{ 
			string data = PlayerPrefs.GetString("GlobalInventory." + merc.ToString().ToLower(), string.Empty);

			if (!string.IsNullOrEmpty(data))
			{
				string[] weapons = B64X.Decrypt( data , EncriptionPassword).Split(' ');

				foreach (string weapon in weapons)
					mercWeapons[merc].Add((Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), weapon));
			}
		}

		private void LoadWeapons()
		{
			string data3 = PlayerPrefs.GetString("GlobalInventory.data3", string.Empty);

			if (!string.IsNullOrEmpty(data3))
			{
				string[] splited = B64X.Decrypt( data3 , EncriptionPassword).Split(' ');

				foreach (string entry in splited)
				{
					string[] weaponInfo = entry.Split('*');

					weapons.Add(new Pair<Weapon.WpType, int>((Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), weaponInfo[0]), Convert.ToInt32(weaponInfo[1])));
				}
			}
		}
			
	}
}
