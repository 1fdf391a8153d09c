using System;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// The hero in a raid: the weapon in hand (an index into RaidData.CurrentWeapons, at first the
    /// loadout's first weapon) and health between 0 and the mercenary's Health.
    /// </summary>
    public class PlayerAvatar
    {
        /// <summary>
        /// Raised with the current and the maximum health after every change.
        /// </summary>
        public event Action<int, int> OnHealthChanged = delegate { };

        private readonly Mercenarie merc;
        private readonly RaidData raidData;
        private int weaponIndex;

        public PlayerAvatar(int id, Mercenarie nMerc, RaidData data)
        {
            merc = nMerc;
            raidData = data;
            CurrentHealth = merc.Health;
        }

        /// <summary>
        /// Null until RaidData has made its loadout. The SuperArmor loadout holds only the cyborg
        /// weapon and is never changed to, so the first weapon is the one in hand.
        /// </summary>
        public Weapon CurrentWeapon
        {
            get { return raidData.CurrentWeapons == null ? null : raidData.CurrentWeapons[weaponIndex]; }
        }

        public int CurrentHealth { get; private set; }
        public int MaxHealth { get { return merc.Health; } }

        /// <summary>
        /// index is an index into RaidData.CurrentWeapons.
        /// </summary>
        public void ChangeWeapon(int index)
        {
            weaponIndex = index;
        }

        public void DecreaseHealth(int value)
        {
            CurrentHealth = Mathf.Max(0, CurrentHealth - value);
            OnHealthChanged(CurrentHealth, MaxHealth);
        }

        public void IncreaseHealth(int value)
        {
            CurrentHealth = Mathf.Min(MaxHealth, CurrentHealth + value);
            OnHealthChanged(CurrentHealth, MaxHealth);
        }
    }
}
