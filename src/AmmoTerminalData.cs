using System;
using System.Collections.Generic;

namespace DeadShell
{
    /// <summary>
    /// Prices of the raid's ammo terminal, read from the "ammoterminal" table: ammo item type and
    /// its price in credits, one per line.
    /// </summary>
    public class AmmoTerminalData : Singleton<AmmoTerminalData>, IConfigParser
    {
        public AmmoTerminalData()
        {
            InitTableKey("ammoterminal");
            AmmoCosts = new Dictionary<IngameItem.ItType, int>();
        }

        public string TableKey { get; set; }

        public Dictionary<IngameItem.ItType, int> AmmoCosts { get; private set; }

        public void InitTableKey(string key)
        {
            TableKey = key;
        }

        public void ParseLine(string[] parsed, string currentHeader)
        {
            IngameItem.ItType type = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), parsed[0]);
            // A repeated type throws on Add.
            AmmoCosts.Add(type, Convert.ToInt32(parsed[1]));
        }
    }
}
