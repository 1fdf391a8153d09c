/*
 * Keeps the list of locations built from config rows and the ids of unlocked locations, and stores
 * those ids in PlayerPrefs under "Locations.data". Init must run first: it sets the table key,
 * creates both empty lists and loads saved ids. The constructor leaves the lists null, so
 * ParseLine or any query before Init throws NullReferenceException. ParseLine appends one Location
 * per row. Unlock adds an id and saves at once, and the lookups test membership in the unlocked
 * list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using UnityEngine;

namespace DeadShell {
    /// <summary>
    /// Локации, в которые может попасть главный герой
    /// </summary>
    public class Locations : Singleton<Locations>, IConfigParser {
        /// <summary>
        /// количество всех локаций
        /// </summary>
        public int GetAllCount() {
            return locations.Count;
        }

        public int GetAllUnlockedCount() {
            // Counts only configured locations whose id is unlocked. Unlocked ids with no location
            // row are not counted. For example, with unlocked {1, 2, 9} and locations 1..5 the
            // result is 2.
            return locations.Count(m => !IsLocationLocked(m.Id));
        }

        /// <summary>
        /// проверить разблокированно ли мест рождения с определенным id
        /// </summary>
        /// <param name="id">id локации</param>
        public bool IsLocationLocked(int id) {
            return !unlockedLocations.Contains(id);
        }

        #region parsing
        private const string EncriptionPassword = "<locations-encryption-password>";
        /// <summary>
        /// These two ids are unlocked when nothing is saved yet. They stay in memory only until the
        /// first Unlock writes the list.
        /// </summary>
        private const int DefaultUnlockedLocation = 1;
        private const int DefaultUnlockedLocation2 = 2;

        /// <summary>
        /// Filled in config row order by ParseLine and recreated empty by every Init call.
        /// </summary>
        private List<Location> locations;
        /// <summary>
        /// Kept in unlock order. Unlock never adds an id twice, but ids are not checked against the
        /// locations list.
        /// </summary>
        private List<int> unlockedLocations;

        public string TableKey { get; set; }

        public Locations() {
        }

        /// <summary>
        /// должен быть вызван до любых вызовов других методов
        /// </summary>
        public void Init() {
            InitTableKey("locations");
            unlockedLocations = new List<int>();
            locations = new List<Location>();

            Load();
        }

        public void InitTableKey(string key) {
            TableKey = key;
        }

        /// <summary>
        /// Each new id triggers a full Save, so UnlockAll writes once for every location it
        /// unlocks.
        /// </summary>
        public void Unlock(int locationId) {
            if (!unlockedLocations.Contains(locationId)) {
                unlockedLocations.Add(locationId);
                Save();
            }
        }

        public void UnlockAll() {
            foreach (Location location in locations){
                if(IsLocationLocked(location.Id)){
                    Unlock(location.Id);
                }
            }
        }

        public IEnumerable<Location> GetAll() {
            return locations;
        }

        /// <summary>
        /// возвращает id любой разблокированной локации
        /// </summary>
        public int GetRandomUnlockedLocationId() {
            // The integer Random.Range excludes its upper bound, so the index lies in 0..Count-1.
            // On an empty list Range(0,0) gives 0 and the indexer throws
            // ArgumentOutOfRangeException.
            return unlockedLocations[UnityEngine.Random.Range(0, unlockedLocations.Count)];
        }

        public void ParseLine(string[] parsed, string currentHeader) {
            // Columns 0-9 are whole numbers read with the current culture. A non-numeric cell
            // throws FormatException, and the row's location is not added.
            int id = Convert.ToInt32(parsed[0]);
            int minLv = Convert.ToInt32(parsed[1]);
            int maxLv = Convert.ToInt32(parsed[2]);
            int enterCost = Convert.ToInt32(parsed[3]);
            int monsterMinCount = Convert.ToInt32(parsed[4]);
            int monsterAdd = Convert.ToInt32(parsed[5]);
            int monsterMaxCount = Convert.ToInt32(parsed[6]);
            int sizeX = Convert.ToInt32(parsed[7]);
            int sizeY = Convert.ToInt32(parsed[8]);
            int unknownMonsterChance = Convert.ToInt32(parsed[9]);

            List<Pair<float, string>> content = new List<Pair<float, string>>();
            List<Pair<float, IngameItem.ItType>> ItemsFactory = new List<Pair<float, IngameItem.ItType>>();
            List<Pair<float, IngameItem.ItType>> ItemsWorldshop = new List<Pair<float, IngameItem.ItType>>();
            List<Pair<float, MapEvent>> Events = new List<Pair<float, MapEvent>>();

            //param11
            string[] parts = parsed[10].Split(' ');
            // Each cell is space-separated "name weight" pairs, e.g. "Box 0.5 Barrel 0.25" gives
            // (0.5,"Box"),(0.25,"Barrel"). An odd token count, including an empty cell, throws on
            // parts[j + 1]. Weights have a dot for decimals, whatever the culture.
            for (int j = 0; j < parts.Length; j += 2) {
                content.Add(new Pair<float, string>(Convert.ToSingle(parts[j + 1], CultureInfo.InvariantCulture), parts[j]));
            }

            //param12
            parts = parsed[11].Split(' ');
            for (int j = 0; j < parts.Length; j += 2) {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
                // an item type.
                ItemsFactory.Add(new Pair<float, IngameItem.ItType>(Convert.ToSingle(parts[j + 1], CultureInfo.InvariantCulture), (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), parts[j])));
            }

            //param13
            parts = parsed[12].Split(' ');
            for (int j = 0; j < parts.Length; j += 2) {
                ItemsWorldshop.Add(new Pair<float, IngameItem.ItType>(Convert.ToSingle(parts[j + 1], CultureInfo.InvariantCulture), (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), parts[j])));
            }

            //param14
            parts = parsed[13].Split(' ');
            for (int j = 0; j < parts.Length; j += 2) {
                Events.Add(new Pair<float, MapEvent>(Convert.ToSingle(parts[j + 1], CultureInfo.InvariantCulture), (MapEvent)Enum.Parse(typeof(MapEvent), parts[j])));
            }
            // monsterAdd and monsterMaxCount are not constructor arguments and are applied
            // afterwards through InitMonstersCount.
            Location loc = new Location(id, minLv, maxLv, enterCost, monsterMinCount, sizeX, sizeY, unknownMonsterChance);
            loc.InitContent(content);
            loc.InitItems(ItemsFactory, ItemsWorldshop);
            loc.InitEvents(Events);
            loc.InitMonstersCount(monsterAdd, monsterMaxCount);
            locations.Add(loc);
        }

        private void Save() {
            // The ids are space-joined, for example [1, 2, 5] becomes "1 2 5", and the text goes
            // through B64X.Encrypt before it is stored.
            string data = string.Join(" ", unlockedLocations.Select(l => l.ToString()).ToArray());

            PlayerPrefs.SetString("Locations.data", B64X.Encrypt(data, EncriptionPassword));
        }
        private void Load() {
            string data = PlayerPrefs.GetString("Locations.data", string.Empty);

            // First run. The defaults are not written here, so later Loads keep taking this path
            // until some Unlock saves.
            if (string.IsNullOrEmpty(data)) {
                unlockedLocations.Add(DefaultUnlockedLocation);
                unlockedLocations.Add(DefaultUnlockedLocation2);
                return;
            }
            data = B64X.Decrypt(data, EncriptionPassword);

            // Reverses Save: "1 2 5" yields 1, 2 and 5. Any token that is not an integer throws
            // FormatException.
            unlockedLocations.AddRange(data.Split(' ').Select(s => Convert.ToInt32(s)).ToArray());
        }
        #endregion
    }
}
