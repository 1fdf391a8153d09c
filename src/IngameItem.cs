namespace DeadShell
{
    /// <summary>
    /// An item of the "items" table. Value is the ammo count of an ammo item, the credits of a
    /// credits item and the health of a medkit. It is never changed after construction.
    /// </summary>
    public class IngameItem
    {
        public IngameItem(ItType type, AmmoType ammoType, int value, float dropChance)
        {
            Type = type;
            this.ammoType = ammoType;
            Value = value;
            DropChance = dropChance;
        }

        /// <summary>
        /// Saves, tables and sprite names ("item_" plus the lowercased name) use these names. Ammo
        /// items are named like the AmmoType they hold.
        /// </summary>
        public enum ItType
        {
            Goldbox,
            Medkit,
            Credits1,
            Credits2,
            Credits3,
            Fuel,
            PistolAmmo,
            Shrapnel,
            ChaingunAmmo,
            Rocket,
            Plasma
        }

        public enum ItKind
        {
            Ammo,
            Credits,
            Medkit,
            Goldbox
        }

        /// <summary>
        /// GlobalInventory saves ammo by these names.
        /// </summary>
        public enum AmmoType
        {
            Melee,
            Fuel,
            PistolAmmo,
            Shrapnel,
            ChaingunAmmo,
            Rocket,
            Plasma
        }

        private AmmoType ammoType;

        public ItType Type { get; private set; }
        public int Value { get; private set; }
        public float DropChance { get; private set; }

        /// <summary>
        /// Only meaningful for ammo items.
        /// </summary>
        public AmmoType GetAmmoType()
        {
            return ammoType;
        }

        /// <summary>
        /// Every type not listed here is an ammo item.
        /// </summary>
        public static ItKind GetItemKind(ItType type)
        {
            switch (type)
            {
                case ItType.Goldbox:
                    return ItKind.Goldbox;
                case ItType.Medkit:
                    return ItKind.Medkit;
                case ItType.Credits1:
                case ItType.Credits2:
                case ItType.Credits3:
                    return ItKind.Credits;
                default:
                    return ItKind.Ammo;
            }
        }
    }
}
