/*
 * Supplies global tuning values read from the "globalparams" table as id/value rows. The
 * constructor sets the table key, and ParseLine stores each recognised id in its property. Unknown
 * ids are ignored, and a value whose row never arrives keeps its default of 0.
 */
using System;

namespace DeadShell
{
	public class GlobalParamsManager : Singleton<GlobalParamsManager>, IConfigParser{
		
		public GlobalParamsManager ()
		{
			InitTableKey("globalparams");
		}
		
		public string TableKey {
			get;
			set;
		}


		public int HealTerminalCost {
			get;
			private set;
		}
	
		public IngameItem.ItType FarmWinRewardItemId {
			get;
			private set;
		}
	
		public int FarmWinUp {
			get;
			private set;
		}
	
		public int FarmFailDown {
			get;
			private set;
		}
	
		public int FarmMinLevel {
			get;
			private set;
		}
		
		public void InitTableKey (string key)
		{
			TableKey = key;
		}

		public void ParseLine (string[] parsed, string currentHeader)
		{
			string id = parsed[0];
			string val = parsed[1];
			// Matching is exact and case-sensitive on the first column; the second column holds
			// the value.
			switch (id) {
				case "HealTerminalCost":
					HealTerminalCost = Convert.ToInt32(val);
					break;
				case "FarmWinRewardItemId":
					// Enum.Parse takes the enum member's name, or its numeric value as text.
					FarmWinRewardItemId = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), val);
					break;
				case "FarmWinUp":
					FarmWinUp = Convert.ToInt32(val);
					break;
				case "FarmFailDown":
					FarmFailDown = Convert.ToInt32(val);
					break;
				case "FarmMinLevel":
					FarmMinLevel = Convert.ToInt32(val);
					break;
				
			}
		}
	}
}
