/*
 * Fill lays out one raid map. It sizes the content array from the splitter's room count, puts the
 * start at the splitter's start room and the finish at the room farthest from it, then shuffles
 * the remaining rooms and hands them out in order: first to the configured terminals, then to
 * ambushes, then to weighted random content. It raises OnContentAdded for every room in id order,
 * and after that OnRoomMonsterCountChanged for each ambush. The other public methods read or
 * change this state, so Fill must run first. Fill also adds the monster count, the room count and
 * the placed credits to RaidData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Places the raid's content in the rooms of the generated map and reports its changes.
    /// An ambush's content id is its first monster's type; an item's, corpse's and box's is the
    /// item it holds or leaves.
    /// </summary>
    public class ContentManager
    {
        /// <summary>
        /// Starting each event with an empty handler lets the class raise it without a null check.
        /// </summary>
        public event Action<int, Content.CnType, string> OnContentAdded = delegate { };
        public event Action<int, Content.CnType, string> OnContentChanged = delegate { };
        /// <summary>
        /// The arguments are the room id, the monsters left, and whether any of them is a quest
        /// monster.
        /// </summary>
        public event Action<int, int, bool> OnRoomMonsterCountChanged = delegate { };

        private readonly DetailSplitter splitter;
        private readonly RaidData raidData;
        private Content[] contents;
        /// <summary>
        /// Holds entries only for ambush rooms, so GetMonsters throws KeyNotFoundException for any
        /// other room.
        /// </summary>
        private readonly Dictionary<int, List<Monster>> roomMonsters = new Dictionary<int, List<Monster>>();

        public ContentManager(DetailSplitter nSplitter, RaidData data)
        {
            splitter = nSplitter;
            raidData = data;
        }

        public Content GetContent(int roomId)
        {
            return contents[roomId];
        }

        public List<Monster> GetMonsters(int roomId)
        {
            return roomMonsters[roomId];
        }

        /// <summary>
        /// Call once the splitter has announced all map objects.
        /// </summary>
        public void Fill(Configuration configuration)
        {
            Location location = raidData.CurrentLocation;
            contents = new Content[splitter.RoomsCount];
            int startId = splitter.StartRoomId;
            int finishId = splitter.GetFarthestRoom(startId);
            contents[startId] = new Content(startId, Content.CnType.Start, string.Empty);
            contents[finishId] = new Content(finishId, Content.CnType.Finish, string.Empty);

            // Sorting by a random key shuffles the free rooms, so taking them from the front picks
            // random rooms.
            List<int> free = Enumerable.Range(0, contents.Length).Where(id => id != startId && id != finishId)
                .OrderBy(id => UnityEngine.Random.value).ToList();
            if (configuration.NeedAmmoTerminal && free.Count > 0)
                Place(free, Content.CnType.AmmoTerminal, Singleton<Items>.Instance.GetRandomAmmo().Type.ToString());
            if (configuration.NeedHealTerminal && free.Count > 0)
                Place(free, Content.CnType.HealTerminal, string.Empty);

            // For example, MonsterMinCount 4, MonsterAdd 2, level 5 and MinLevel 3 give 4 + 2 × 2
            // = 8, cut to MonsterMaxCount if that is lower. Carnage doubles the count after the
            // clamp, so it can exceed the maximum.
            int monstersCount = Mathf.Clamp(location.MonsterMinCount + location.MonsterAdd * (raidData.LevelNumber - location.MinLevel),
                location.MonsterMinCount, location.MonsterMaxCount);
            if (raidData.CurrentMapEvent == MapEvent.Carnage)
                monstersCount *= 2;
            // Up to two monsters share an ambush while free rooms last; the rest join the same ambushes.
            List<int> ambushes = free.Take((monstersCount + 1) / 2).ToList();
            free.RemoveRange(0, ambushes.Count);
            foreach (int id in ambushes)
                roomMonsters[id] = new List<Monster>();
            // Round robin: with 4 ambushes and 7 monsters, i % 4 runs 0,1,2,3,0,1,2, giving 2, 2,
            // 2 and 1 monsters. With no ambush rooms, no monster is generated.
            for (int i = 0; i < monstersCount && ambushes.Count > 0; i++)
                roomMonsters[ambushes[i % ambushes.Count]].Add(DropManager<Monster>.GenerateDrop(raidData.Monsters));
            foreach (int id in ambushes)
            {
                // Every ambush holds at least one monster, since the number of ambushes never
                // exceeds the monster count.
                contents[id] = new Content(id, Content.CnType.Ambush, roomMonsters[id][0].Type.ToString());
                raidData.IncreaseMonsterCount(roomMonsters[id].Count);
            }

            // Terminals come only from the configuration.
            var weights = location.Content
                .Select(c => new Pair<float, Content.CnType>(c.X, (Content.CnType)Enum.Parse(typeof(Content.CnType), c.Y)))
                .Where(c => c.Y != Content.CnType.AmmoTerminal && c.Y != Content.CnType.HealTerminal)
                .ToList();
            foreach (int id in free)
            {
                // Each location entry's X is the weight and its Y is the content type's name.
                Content.CnType type = DropManager<Content.CnType>.GenerateDrop(weights);
                if (type == Content.CnType.Empty && raidData.CurrentMapEvent == MapEvent.Boxes)
                    type = Content.CnType.Box;
                // Each non-empty room gets an item now; MakeItem later reveals that same id.
                contents[id] = new Content(id, type, type == Content.CnType.Empty ? string.Empty : GenerateItem().ToString());
            }

            raidData.IncreaseRoomCount(contents.Length);
            // Every index is set by this point: the start, the finish, and each shuffled free
            // room.
            foreach (Content content in contents)
                OnContentAdded(content.RoomId, content.Type, content.ContentId);
            foreach (int id in ambushes)
                OnRoomMonsterCountChanged(id, roomMonsters[id].Count, HasQuestMonsters(roomMonsters[id]));
        }

        public void MakeEmpty(int roomId)
        {
            contents[roomId].MakeEmpty();
            OnContentChanged(roomId, Content.CnType.Empty, string.Empty);
        }

        /// <summary>
        /// A searched corpse or broken box leaves the item it was given when placed.
        /// </summary>
        public void MakeItem(int roomId)
        {
            contents[roomId].MakeItem(contents[roomId].ContentId);
            OnContentChanged(roomId, Content.CnType.Item, contents[roomId].ContentId);
        }

        /// <summary>
        /// The room becomes empty when its last monster is removed.
        /// </summary>
        public void RemoveMonster(int roomId, Monster monster)
        {
            List<Monster> monsters = roomMonsters[roomId];
            monsters.Remove(monster);
            OnRoomMonsterCountChanged(roomId, monsters.Count, HasQuestMonsters(monsters));
            // The count event fires before the room turns empty, so listeners see zero monsters
            // first and then the change to Empty.
            if (monsters.Count == 0)
                MakeEmpty(roomId);
        }

        private void Place(List<int> free, Content.CnType type, string contentId)
        {
            contents[free[0]] = new Content(free[0], type, contentId);
            free.RemoveAt(0);
        }

        private IngameItem.ItType GenerateItem()
        {
            IngameItem.ItType item = DropManager<IngameItem.ItType>.GenerateDrop(raidData.CurrentLocation.ItemsFactory);
            // Each credits item placed raises the raid's gatherable money by that item's value.
            if (IngameItem.GetItemKind(item) == IngameItem.ItKind.Credits)
                raidData.MoneyMaxCanGather += Singleton<Items>.Instance.GetMoneyValue(item);
            return item;
        }

        private static bool HasQuestMonsters(List<Monster> monsters)
        {
            return monsters.Any(m => Singleton<Quests>.Instance.IsQuestMonster(m.Type));
        }
    }
}
