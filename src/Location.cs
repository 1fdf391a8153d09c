using System.Collections.Generic;

namespace DeadShell
{
    /// <summary>
    /// A place a raid is played in, one row of the "locations" table. Built by Locations.ParseLine.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// The last value is the table's tenth column; RaidMenu reads it as the percent chance of
        /// the unknown monster in each slot.
        /// </summary>
        public Location(int id, int minLevel, int maxLevel, int enterCost, int monsterMinCount, int sizeX, int sizeY, int unknownMonsterChance)
        {
            Id = id;
            MinLevel = minLevel;
            MonsterMinCount = monsterMinCount;
            SizeX = sizeX;
            SizeY = sizeY;
            UnknownMonsterChance = unknownMonsterChance;
        }

        public int Id { get; private set; }
        public int MinLevel { get; private set; }
        public int MonsterMinCount { get; private set; }
        public int MonsterAdd { get; private set; }
        public int MonsterMaxCount { get; private set; }
        public int SizeX { get; private set; }
        public int SizeY { get; private set; }
        public int UnknownMonsterChance { get; private set; }

        /// <summary>
        /// Room content names (Content.CnType names) with their weights.
        /// </summary>
        public List<Pair<float, string>> Content { get; private set; }
        public List<Pair<float, IngameItem.ItType>> ItemsFactory { get; private set; }
        public List<Pair<float, MapEvent>> EventsOnMap { get; private set; }

        public void InitContent(List<Pair<float, string>> content)
        {
            Content = content;
        }

        public void InitItems(List<Pair<float, IngameItem.ItType>> itemsFactory, List<Pair<float, IngameItem.ItType>> itemsWorldshop)
        {
            ItemsFactory = itemsFactory;
        }

        public void InitEvents(List<Pair<float, MapEvent>> events)
        {
            EventsOnMap = events;
        }

        public void InitMonstersCount(int monsterAdd, int monsterMaxCount)
        {
            MonsterAdd = monsterAdd;
            MonsterMaxCount = monsterMaxCount;
        }
    }
}
