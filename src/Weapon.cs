/*
 * Describes one weapon's fixed stats, all set once in the constructor, with AmmoCapacity -1
 * meaning endless ammo. Static helpers sort WpType values into the axe, chaingun and shotgun
 * families. The WpType and CoverType enums used by weapons, mercs and cards are declared here.
 */
namespace DeadShell
{
	public class Weapon
	{
		public Weapon(WpType type, IngameItem.AmmoType ammoType, CoverType coverType, int dmg, int ammo, int miss, int crit, float modifier, int sellPrice)
		{
			Type = type;
			AmmoType = ammoType;
			Damage = dmg;
			AmmoCapacity = ammo;
			MissChance = miss;
			CritChance = crit;
			CritModifier = modifier;
			Cover = coverType;
			SellPrice = sellPrice;
		}

		/// <summary>
		/// True only for the eight per-merc axe types.
		/// </summary>
		public static bool IsAxe(WpType type)
		{
			switch(type)
			{
				case WpType.ScoutAxe:
				case WpType.DeltaScoutAxe:
				case WpType.TrooperAxe:
				case WpType.CommandosAxe:
				case WpType.HellStrikerAxe:
				case WpType.MedicAxe:
				case WpType.SniperAxe:
				case WpType.DeltasquadAxe:
					return true;
				default:
					return false;
			}
		}

		public static bool IsChaingun(WpType type)
		{
			switch(type)
			{
				// CyborgChaingun counts as a chaingun together with the four chaingun tiers.
				case WpType.Chaingun1:
				case WpType.Chaingun2:
				case WpType.Chaingun3:
				case WpType.Chaingun4:
				case WpType.CyborgChaingun:
					return true;
				default:
					return false;
			}
		}

		public static bool IsShotgun(WpType type)
		{
			switch(type)
			{
				case WpType.Shotgun1:
				case WpType.Shotgun2:
				case WpType.Shotgun3:
				case WpType.Shotgun4:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Cards matches rare cards to weapons by member name through ToString, so renaming a
		/// member changes which card ids match.
		/// </summary>
		public enum WpType
		{
			ScoutAxe,
			DeltaScoutAxe,
			TrooperAxe,
			CommandosAxe,
			HellStrikerAxe,
			MedicAxe,
			SniperAxe,
			DeltasquadAxe,
			Chainsaw1,
			Chainsaw2,
			Chainsaw3,
			Chainsaw4,
			Pistol1,
			Pistol2,
			Pistol3,
			Pistol4,
			Shotgun1,
			Shotgun2,
			Shotgun3,
			Shotgun4,
			Rifle1,
			Rifle2,
			Rifle3,
			Rifle4,
			Plasmagun1,
			Plasmagun2,
			Plasmagun3,
			Plasmagun4,
			Chaingun1,
			Chaingun2,
			Chaingun3,
			Chaingun4,
			RocketLauncher1,
			RocketLauncher2,
			RocketLauncher3,
			RocketLauncher4,
			Bfg1,
			Bfg2,
			Bfg3,
			Bfg4,
			SniperRifle1,
			SniperRifle2,
			SniperRifle3,
			SniperRifle4,
			CyborgChaingun
		}

		public enum CoverType
		{
			Single,
			ThreeTargets,
			Area,
			TwoTargets
		}

		public WpType Type { get; private set; }
		public IngameItem.AmmoType AmmoType { get; private set; }
		public CoverType Cover { get; private set; }
		public int Damage { get; private set; }
		public int AmmoCapacity { get; private set; }
		public bool EndlessAmmo
		{
			get
			{
				// -1 is the only capacity treated as endless, and RaidData uses this flag to
				// decide whether running out of inventory ammo forces a weapon switch.
				return AmmoCapacity == -1;
			}
		}
		public int MissChance { get; private set; }
		public int CritChance { get; private set; }
		public float CritModifier { get; private set; }
		public int SellPrice { get; private set; }

	}
}
