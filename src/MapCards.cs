using System;
using System.Collections.Generic;

using UnityEngine;

namespace DeadShell {
    /// <summary>
    /// предметы которые выпадают на карте
    /// </summary>
    public class MapCards : Singleton<MapCards>, IConfigParser {
        /// <summary>
        /// получить количество карт для уровня забега
        /// количество карт можно использовать только при выборе карты
        /// </summary>
        /// <param name="level">уровень забега, после 124, берется карта смерти</param>
        public static int GetCardsCnt(int level) {
            // Past level 124 the count is always 3, whatever row 127 holds, so picks of 0..2 are
            // allowed there.
            if(level > 124) {
                return 3;
            }
            if (CommonMapCards.ContainsKey(level)) {
                return CommonMapCards[level].Count;
            }
            return 0;
        }

        /// <summary>
        /// получить карту по уровню и порядковому номеру
        /// <para/>для проверки выбранной карты вместо количества карт
        /// </summary>
        /// <param name="level">уровень забега, после 124, берется карта смерти</param>
        public MapCardInfo GetMapCard(int level, int index) {
            // Above level 124 the passed index is ignored and a random card comes from row 127. That
            // row must be in the table, or this throws KeyNotFoundException. Rows 125 and 126 are
            // never read here.
            if (level > 124) {
                index = UnityEngine.Random.Range(0, CommonMapCards[127].Count);
                var data = CommonMapCards[127][index];
                return new MapCardInfo(data.X, data.Y);
            }
            if (CommonMapCards.ContainsKey(level)) {
                // index must lie in 0..Count-1 for this level's row. Levels missing from the table
                // return null.
                var data = CommonMapCards[level][index];
                return new MapCardInfo(data.X, data.Y);
            }
            return null; //ошибка
        }

        #region parsing
        /// <summary>
        /// Static, so every instance shares it, and each constructor call wipes rows that were
        /// already parsed.
        /// </summary>
        private static Dictionary<int, List<Pair<MapCardType, string>>> CommonMapCards;

        public string TableKey { get; set; }
        public MapCards() {
            InitTableKey("mapcards");
            CommonMapCards = new Dictionary<int, List<Pair<MapCardType, string>>>();
        }

        public void InitTableKey(string key) {
            TableKey = key;
        }

        public void ParseLine(string[] parsed, string currentHeader) {
            int id = Convert.ToInt32(parsed[0]);
            List<Pair<MapCardType, string>> cards = new List<Pair<MapCardType, string>>();

            // The checks run in order: weapon, monster, credits, room, item. A name defined in two
            // enums takes the first match. Cells matching none are dropped, which moves the card
            // indices after them. Replace strips every match, not only the prefix: "Credits 50"
            // gives "50", "room_3" gives "3".
            for (int j = 1; j < parsed.Length; j++) {
                if (Enum.IsDefined(typeof(Weapon.WpType), parsed[j])) {
                    cards.Add(new Pair<MapCardType, string>(MapCardType.weapon, parsed[j]));
                }
                else if (Enum.IsDefined(typeof(Monster.MnType), parsed[j])) {
                    cards.Add(new Pair<MapCardType, string>(MapCardType.monster, parsed[j]));
                }
                else if (parsed[j].StartsWith("Credits ")) {
                    cards.Add(new Pair<MapCardType, string>(MapCardType.credits, parsed[j].Replace("Credits ", string.Empty)));
                }
                else if (parsed[j].StartsWith("room_")) {
                    cards.Add(new Pair<MapCardType, string>(MapCardType.location, parsed[j].Replace("room_", string.Empty)));
                }
                else if (Enum.IsDefined(typeof(IngameItem.ItType), parsed[j])) {
                    cards.Add(new Pair<MapCardType, string>(MapCardType.item, parsed[j]));
                }
            }
            // A repeated level id throws ArgumentException.
            CommonMapCards.Add(id, cards);
        }
        #endregion
    }
}
