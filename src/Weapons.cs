/*
 * Holds the weapon table parsed from the weapons config and answers lookups by weapon type.
 * ParseLine turns each row into a Weapon, appends it to the list and also remembers the
 * CyborgChaingun entry for GetCyborgWeapon, which returns null until that row is parsed.
 */
namespace DeadShell
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Weapons : Singleton<Weapons>, IConfigParser
    {
        List<Weapon> weapons;
        Weapon cyborgWeapon;

        public Weapons()
        {
            InitTableKey("weapons");
            weapons = new List<Weapon>();
        }

        public IEnumerable<Weapon> GetAll()
        {
            return weapons;
        }

        public Int32 GetPriceByType(Weapon.WpType weaponType)
        {
            // Single throws InvalidOperationException when the type has no row or more than one,
            // so each type must appear exactly once in the table.
            return weapons.Single(w => w.Type == weaponType).SellPrice;
        }

        /// <summary>
        /// Взятие оружия из базы без учёта открытости, что нужно при загрузке игрока.
        /// </summary>
        public Weapon Get(Weapon.WpType weaponType)
        {
            return weapons.Single(w => w.Type == weaponType);
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public string TableKey
        {
            get; set;
        }

        public Weapon GetCyborgWeapon() {
            return cyborgWeapon;
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            // Columns are type, ammo type, cover type, damage, ammo capacity, miss chance, crit
            // chance, crit modifier and sell price; Enum.Parse throws on an unknown name.
            Weapon.WpType type = (Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), parsed[0]);
            IngameItem.AmmoType ammoType = (IngameItem.AmmoType)Enum.Parse(typeof(IngameItem.AmmoType), parsed[1]);
            Weapon.CoverType coverType = (Weapon.CoverType)Enum.Parse(typeof(Weapon.CoverType), parsed[2]);
            Int32 damage = Convert.ToInt32(parsed[3]);
            Int32 ammoCapacity = Convert.ToInt32(parsed[4]);
            Int32 missChance = Convert.ToInt32(parsed[5]);
            Int32 critChance = Convert.ToInt32(parsed[6]);
            // A decimal comma becomes a dot, so "0,75" reads as 0.75 whatever the culture.
            Single critModifier = Convert.ToSingle(parsed[7].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            Int32 sellPrice = Convert.ToInt32(parsed[8]);
         
            Weapon result = new Weapon(type, ammoType, coverType, damage, ammoCapacity, missChance, critChance, critModifier, sellPrice);
            // A second CyborgChaingun row would replace the remembered weapon, and Get would then
            // throw for that type.
            if (type == Weapon.WpType.CyborgChaingun)
                cyborgWeapon = result;
            weapons.Add(result);
        }
    }
}
