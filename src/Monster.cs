using System.Collections.Generic;

namespace DeadShell
{
    /// <summary>
    /// A monster of the "monsters" table. Health and Damage are base values that DifficultyManager
    /// scales by level. It is never changed after construction.
    /// </summary>
    public class Monster
    {
        public Monster(MnType type, int health, int damage, List<AbilityType> abilities)
        {
            Type = type;
            Health = health;
            Damage = damage;
            Abilities = abilities;
        }

        /// <summary>
        /// Quests save a monster as its int value and RaidMenu by name, so members must be neither
        /// reordered nor renamed. None marks an empty slot; Dolladacka is the unknown monster.
        /// </summary>
        public enum MnType
        {
            None,
            Ghoul,
            Zombie,
            Spider,
            Ghost,
            Golem,
            Cyborg,
            Dolladacka
        }

        public enum MnFamily
        {
            None,
            Ghouls,
            Zombies,
            Spiders,
            Ghosts,
            Golems,
            Cyborgs
        }

        public enum AbilityType
        {
            Poison,
            Freeze,
            Regeneration,
            Armor
        }

        public MnType Type { get; private set; }
        public int Health { get; private set; }
        public int Damage { get; private set; }
        public List<AbilityType> Abilities { get; private set; }

        /// <summary>
        /// None and the unknown Dolladacka belong to no family.
        /// </summary>
        public static MnFamily GetFamily(MnType type)
        {
            switch (type)
            {
                case MnType.Ghoul:
                    return MnFamily.Ghouls;
                case MnType.Zombie:
                    return MnFamily.Zombies;
                case MnType.Spider:
                    return MnFamily.Spiders;
                case MnType.Ghost:
                    return MnFamily.Ghosts;
                case MnType.Golem:
                    return MnFamily.Golems;
                case MnType.Cyborg:
                    return MnFamily.Cyborgs;
                default:
                    return MnFamily.None;
            }
        }
    }
}
