using System;
using System.Collections.Generic;
using System.Linq;

namespace DeadShell
{
    /// <summary>
    /// Items loaded from the "items" table: type, ammo type ("none" for other items), value and
    /// drop weight, one item per line.
    /// </summary>
    public class Items : Singleton<Items>, IConfigParser
    {
        private List<IngameItem> items;

        public string TableKey { get; set; }

        public Items()
        {
            InitTableKey("items");
            items = new List<IngameItem>();
        }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public IEnumerable<IngameItem> GetAll()
        {
            return items;
        }

        /// <summary>
        /// How much ammo the item of this type holds. Single throws if the type is not in the table.
        /// </summary>
        public int GetAmmoValue(IngameItem.ItType type)
        {
            return items.Single(i => i.Type == type).Value;
        }

        public int GetMoneyValue(IngameItem.ItType type)
        {
            return items.Single(i => i.Type == type).Value;
        }

        /// <summary>
        /// Weighted pick among ammo and credits items, and medkits too when withMedkit is set. Gold
        /// boxes are never picked here.
        /// </summary>
        public IngameItem GetRandomItem(bool withMedkit)
        {
            var drops = new List<Pair<float, IngameItem>>();
            foreach (IngameItem item in items)
            {
                IngameItem.ItKind kind = IngameItem.GetItemKind(item.Type);
                if (kind == IngameItem.ItKind.Ammo || kind == IngameItem.ItKind.Credits || (withMedkit && kind == IngameItem.ItKind.Medkit))
                {
                    drops.Add(new Pair<float, IngameItem>(item.DropChance, item));
                }
            }

            return DropManager<IngameItem>.GenerateDrop(drops);
        }

        /// <summary>
        /// Weighted pick among the ammo items.
        /// </summary>
        public IngameItem GetRandomAmmo()
        {
            var drops = items
                .Where(i => IngameItem.GetItemKind(i.Type) == IngameItem.ItKind.Ammo)
                .Select(i => new Pair<float, IngameItem>(i.DropChance, i))
                .ToList();

            return DropManager<IngameItem>.GenerateDrop(drops);
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            IngameItem.ItType type = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), parsed[0]);
            // Items that hold no ammo have "none" here and keep the first ammo type, which is not
            // read for them.
            IngameItem.AmmoType ammoType = parsed[1] != "none" ? (IngameItem.AmmoType)Enum.Parse(typeof(IngameItem.AmmoType), parsed[1]) : default(IngameItem.AmmoType);
            int value = Convert.ToInt32(parsed[2]);
            float dropChance = Convert.ToSingle(parsed[3]);

            items.Add(new IngameItem(type, ammoType, value, dropChance));
        }
    }
}
