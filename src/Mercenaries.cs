/*
 * Holds one Mercenarie per config row, plus per-type perk value, start ammo and start weapon
 * tables that ParseLine fills together. Load must follow parsing. It either restores each saved
 * mercenary through Init, looked up by type, or on first run unlocks the default one. Unlock,
 * LevelUpMerc and UpgradePerk change a mercenary and then rewrite the whole saved list. Unlocking
 * also hands out start weapons and ammo through GlobalInventory, raises OnUnlocked, and reports to
 * AchievManager once no mercenary is left locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Perks = GameplaySimulation.SimpleMercs.Perks;

namespace DeadShell {
    /// <summary>
    /// наймиты
    /// </summary>
    public class Mercenaries : Singleton<Mercenaries>, IConfigParser {
        /// <summary>
        /// когда наймит разблокирован (event Action Mercenarie.MercType) параметр - разблокированный наймит
        /// </summary>
        public event Action<Mercenarie.MercType> OnUnlocked = delegate { };
        /// <summary>
        /// когда наймит перешел на следующий уровень
        /// </summary>
        public event Action<Mercenarie.MercType> OnLevelUp = delegate { };

        /// <summary>
        /// Unlocked by Load only when no saved data exists.
        /// </summary>
        private const Mercenarie.MercType DefaultMercenarie = Mercenarie.MercType.Trooper;
        /// <summary>
        /// In config order. Every lookup by type uses First, which throws InvalidOperationException
        /// for a type without a row.
        /// </summary>
        private List<Mercenarie> mercenaries;
        private Dictionary<Mercenarie.MercType, int> mercPerkValues;
        private Dictionary<Mercenarie.MercType, int> mercStartAmmo;
        private Dictionary<Mercenarie.MercType, Weapon.WpType> mercStartWeapon;

        public IEnumerable<Mercenarie> GetAll() {
            return mercenaries;
        }
        /// <summary>
        /// количество всех наймитов
        /// </summary>
        public int GetAllCount() {
            return mercenaries.Count;
        }
        /// <summary>
        /// количество открытых наймитов
        /// </summary>
        public int GetAllUnlockedCount() {
            return mercenaries.Count(m => m.IsUnlocked);
        }
        public IEnumerable<Mercenarie> GetAllLocked() {
            return mercenaries.Where(m => !m.IsUnlocked);
        }
        public Mercenarie GetMerc(Mercenarie.MercType mercType) {
            return mercenaries.First(m => m.Type == mercType);
        }
        public bool IsMercenarieLocked(Mercenarie.MercType mercType) {
            return !mercenaries.First(m => m.Type == mercType).IsUnlocked;
        }

        /// <summary>
        /// проверка если существует хоть 1 заблокированный наймит
        /// </summary>
        public bool IsExistLockedMercenarie() {
            // Any mercenary with IsUnlocked false makes this true.
            return mercenaries.FirstOrDefault(m => !m.IsUnlocked) != null;
        }
        /// <summary>
        /// открывает наймита
        /// </summary>
        public void Unlock(Mercenarie.MercType mercType) {
            // Steps run in this order: unlock, give start weapons, raise the event, save, then
            // check the achievement. IsUnlocked is not tested, so calling this for an unlocked
            // mercenary gives its start weapons and ammo again.
            var merc = mercenaries.First(m => m.Type == mercType);

            merc.Unlock();
            EquipStartWeapon(mercType);

            OnUnlocked(mercType);

            Save();

            if (IsExistLockedMercenarie() == false) {
                // Runs on every Unlock that leaves nothing locked, not only the first such call.
                Singleton<AchievManager>.Instance.RegisterAllMercsOpened();
            }
        }
        public bool CanLevelUpMerc(Mercenarie.MercType mercType) {
            var merc = mercenaries.First(m => m.Type == mercType);
            // LevelUp runs only from levels below MaxLevel.
            return merc.IsUnlocked && merc.Level < Mercenarie.MaxLevel;
        }
        /// <summary>
        /// повысит уровень наймита, если он не максимальный
        /// </summary>
        public void LevelUpMerc(Mercenarie.MercType mercType) {
            // Returns without effect for a locked mercenary or one at MaxLevel, so no event fires
            // and nothing is saved.
            if (!CanLevelUpMerc(mercType)) return;

            var merc = mercenaries.First(m => m.Type == mercType);
            merc.LevelUp();

            // Listeners run before Save, so they see the new level before it is stored.
            OnLevelUp(mercType);

            Save();
        }
        public void UnlockAll() {
            // Only locked mercenaries get weapons and an event. The list is saved once after the
            // loop, unlike the per-call save in Unlock.
            foreach (var mercenarie in mercenaries) {
                if (!mercenarie.IsUnlocked) {
                    mercenarie.Unlock();
                    EquipStartWeapon(mercenarie.Type);

                    OnUnlocked(mercenarie.Type);
                }
            }
            Save();

            // Also runs when nothing was locked before the call.
            if (IsExistLockedMercenarie() == false) {
                Singleton<AchievManager>.Instance.RegisterAllMercsOpened();
            }
        }

        /// <summary>
        /// значение перка наймита
        /// </summary>
        public int GetPerkValue(Mercenarie.MercType mercType) {
            // A type with no config row throws KeyNotFoundException.
            return mercPerkValues[mercType];
        }
        public void UpgradePerk(Mercenarie.MercType mercType, Perks.PerkType perk) {
            var merc = mercenaries.First(m => m.Type == mercType);
            // No upper bound on the perk level is checked here.
            merc.PerkLevels[perk]++;
            Save();
        }

        public bool IsUnlocked(Mercenarie.MercType mercType) {
            return mercenaries.First(m => m.Type == mercType).IsUnlocked;
        }

        private void EquipStartWeapon(Mercenarie.MercType mercType) {
            // The DeltaScout gets only its axe and no ammo, and its entry in the start weapon
            // table is never read.
            if (mercType == Mercenarie.MercType.DeltaScout) {
                //дельта-скаут экипируется топором
                Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.DeltaScoutAxe);
                return;
            }
            // The start ammo count goes to the ammo type of the start weapon's entry in Weapons.
            // If Weapons has no such weapon, First throws and the ammo is not added.
            Singleton<GlobalInventory>.Instance.AddWeapon(mercType, mercStartWeapon[mercType]);
            Singleton<GlobalInventory>.Instance.AddAmmo(
                Singleton<Weapons>.Instance.GetAll().First(w => w.Type == mercStartWeapon[mercType]).AmmoType, 
                mercStartAmmo[mercType]);

            // A second, type-specific axe. Types not listed here get no axe at this step.
            switch (mercType) {
                case Mercenarie.MercType.Commandos:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.CommandosAxe);
                    break;
                case Mercenarie.MercType.Deltasquad:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.DeltasquadAxe);
                    break;
                case Mercenarie.MercType.HellStriker:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.HellStrikerAxe);
                    break;
                case Mercenarie.MercType.Medic:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.MedicAxe);
                    break;
                case Mercenarie.MercType.Scout:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.ScoutAxe);
                    break;
                case Mercenarie.MercType.Sniper:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.SniperAxe);
                    break;
                case Mercenarie.MercType.Trooper:
                    Singleton<GlobalInventory>.Instance.AddWeapon(mercType, Weapon.WpType.TrooperAxe);
                    break;
            }
        }
        #region parsing
        private const string EncriptionPassword = "<mercenaries-encryption-password>";

        public string TableKey { get; set; }

        public Mercenaries() {
            InitTableKey("mercenaries");
            mercenaries = new List<Mercenarie>();
            mercPerkValues = new Dictionary<Mercenarie.MercType, int>();
            mercStartAmmo = new Dictionary<Mercenarie.MercType, int>();
            mercStartWeapon = new Dictionary<Mercenarie.MercType, Weapon.WpType>();
        }
        public void InitTableKey(string key) {
            TableKey = key;
        }
        public void ParseLine(string[] parsed, string currentHeader) {
            Mercenarie.MercType mercType = (Mercenarie.MercType)Enum.Parse(typeof(Mercenarie.MercType), parsed[0]);
            int mercHp = Convert.ToInt32(parsed[1]);
            int perkValue = Convert.ToInt32(parsed[2]);
            Weapon.WpType weapon = parsed[3] != "none" ? (Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), parsed[3]) : Weapon.WpType.DeltaScoutAxe;
            int ammo = Convert.ToInt32(parsed[4]);
            List<int> levelHealth = new List<int>();
            // A space-separated integer list, for example "100 120 150" becomes [100, 120, 150]. A
            // double space creates an empty token and throws FormatException.
            string[] parts = parsed[5].Split(' ');
            foreach (var item in parts) {
                levelHealth.Add(Convert.ToInt32(item));
            }
            List<int> levelAxeDamage = new List<int>();
            parts = parsed[6].Split(' ');
            foreach (var item in parts) {
                levelAxeDamage.Add(Convert.ToInt32(item));
            }

            mercenaries.Add(new Mercenarie(mercType, mercHp, levelHealth, levelAxeDamage));
            // A repeated type throws ArgumentException here, after the list has already received
            // the duplicate mercenary.
            mercPerkValues.Add(mercType, perkValue);
            mercStartAmmo.Add(mercType, ammo);
            mercStartWeapon.Add(mercType, weapon);
        }
        /// <summary>
        /// сохраняет уровни наемников
        /// </summary>
        void Save() {

            // ParseMercs splits on spaces and then '&', and reads field 0 as the integer value of
            // the type. So each ToString("&") result must start with that value and contain no
            // spaces.
            string data = string.Join(" ", mercenaries.Select(m => m.ToString("&")).ToArray());

            PlayerPrefs.SetString("Mercenaries.data", B64X.Encrypt(data, EncriptionPassword));
        }
        /// <summary>
        /// восстанавливает уровни наемников
        /// </summary>
        public void Load() {
            string data = PlayerPrefs.GetString("Mercenaries.data", string.Empty);
            // Unlock saves, so from the next launch on Load reads the stored data instead.
            if (string.IsNullOrEmpty(data)) { //первый запуск
                Unlock(DefaultMercenarie);
                return;
            }
            ParseMercs(B64X.Decrypt(data, EncriptionPassword));
        }
        void ParseMercs(string data) {
            // Empty entries from extra spaces are skipped. An entry whose type has no config row
            // throws at the First lookup.
            string[] mercs = data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in mercs) {
                string[] values = item.Split('&');
                Mercenarie.MercType mercType = (Mercenarie.MercType)Convert.ToInt32(values[0]);
                // Init receives every field, including the type value at index 0.
                mercenaries.First(m => m.Type == mercType).Init(values);
            }
        }
        #endregion
    }
}
