using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Reads each registered parser's tab-separated table from Resources: the first line is the
    /// header, every other non-empty line is handed to the parser, in the order parsers were added.
    /// </summary>
    public class ConfigLoader
    {
        private readonly List<IConfigParser> parsers = new List<IConfigParser>();

        public void AddParser(IConfigParser parser)
        {
            parsers.Add(parser);
        }

        public void Load()
        {
            foreach (IConfigParser parser in parsers)
            {
                TextAsset table = Resources.Load(parser.TableKey) as TextAsset;
                if (table == null)
                {
                    Debug.LogError("ConfigLoader error: Cannot open table '" + parser.TableKey + "'.");
                    continue;
                }

                string[] lines = table.text.Replace("\r", "").Split('\n');
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Length > 0)
                        parser.ParseLine(lines[i].Split('\t'), lines[0]);
                }
            }
        }
    }
}
