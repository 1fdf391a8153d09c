/*
 * Keeps the card pools read from the "goldboxcards" config table and draws random cards from them.
 * ParseLine runs once per table row and sorts each card into the rare or common list.
 * GetRandomCard takes one of these lists and drops every card whose mercenary, location or monster
 * is not in a droppable state. It then passes the remaining cards, each paired with its drop
 * chance, to DropManager. IsRareWeapon and GetMonstersCount read the same two lists.
 */
using System.Collections.Generic;

namespace DeadShell
{
	public class Cards : Singleton<Cards>, IConfigParser
	{
		public Cards()
		{
			InitTableKey("goldboxcards");
			CommonCards = new List<CardInfo>();
			RareCards = new List<CardInfo>();
		}

		public string TableKey { get; set; }
		public List<CardInfo> CommonCards { get; private set; }
		public List<CardInfo> RareCards { get; private set; }

		public void InitTableKey(string key)
		{
			TableKey = key;
		}

		public bool IsRareWeapon(Weapon.WpType weapon)
		{
			// Weapons are matched by enum member name against card ids, so a rare card counts only
			// if its id spells the WpType name exactly.
			string weaponStr = weapon.ToString();
			foreach(CardInfo card in RareCards)
			{
				if(card.Id == weaponStr)
				{
					return true;
				}
			}

			return false;
		}

		public int GetMonstersCount()
		{
			int count = 0;
			foreach(CardInfo card in RareCards)
			{
				if(card.Type == "monster")
				{
					count++;
				}
			}
			
			foreach(CardInfo card in CommonCards)
			{
				if(card.Type == "monster")
				{
					count++;
				}
			}

			return count;
		}

		public CardInfo GetRandomCard(bool isRare)
		{
			var drop = new List<Pair<float, CardInfo>>();
			List<CardInfo> cardPool = isRare ? RareCards : CommonCards;
			foreach(CardInfo card in cardPool)
			{
				// Enum.Parse throws if a mercenary card's id is not a MercType name. A mercenary
				// card stays in the pool only while that merc is locked or can still be levelled
				// up.
				if(card.Type == "mercenarie" && !IsValidMercCard((Mercenarie.MercType)System.Enum.Parse(typeof(Mercenarie.MercType), card.Id)))
				{
					continue;
				}

				// Location card ids must be integers, and such a card stays droppable only while
				// its location is still locked.
				if(card.Type == "location" && !Singleton<Locations>.Instance.IsLocationLocked(System.Convert.ToInt32(card.Id)))
				{
					continue;
				}

				if(card.Type == "monster" && !Singleton<Monsters>.Instance.IsMonsterLocked((Monster.MnType)System.Enum.Parse(typeof(Monster.MnType), card.Id)))
				{
					continue;
				}

				drop.Add(new Pair<float, CardInfo>(card.DropChance, card));
			}

			// If every card was filtered out, DropManager receives an empty list.
			return DropManager<CardInfo>.GenerateDrop(drop);
		}

		public void ParseLine(string[] parsed, string currentHeader)
		{
			// The columns are type, drop chance, rarity and id. A rarity other than exactly "Rare" or
			// "Common" drops the row.
			string cardType = parsed[0];
			// Convert.ToInt32 throws on a non-numeric drop chance, so one bad row stops parsing at
			// that point.
			int dropChance = System.Convert.ToInt32(parsed[1]);
			string rarity = parsed[2];
			string id = parsed[3];
			if(rarity == "Rare")
			{
				RareCards.Add(new CardInfo(cardType, dropChance, id));
			}
			if(rarity == "Common")
			{
				CommonCards.Add(new CardInfo(cardType, dropChance, id));
			}
		}

		private bool IsValidMercCard(Mercenarie.MercType mercType)
		{
            return Singleton<Mercenaries>.Instance.IsMercenarieLocked(mercType) || Singleton<Mercenaries>.Instance.CanLevelUpMerc(mercType);
		}
	}
}
