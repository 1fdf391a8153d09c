/*
 * Holds the settings a level generator is checked against: a usage limit and a usage rate per
 * preset type, a min/max volume pair and two terminal flags. The three setters that return the
 * instance can be chained, and IsCorrectlyConfiguried is recomputed from the current state on
 * every read.
 */
using System;
using System.Collections.Generic;

namespace DeadShell
{
	public class Configuration{

		public readonly Dictionary<Preset.Type, int> presetUsageLimitations;
		public readonly Dictionary<Preset.Type, int> presetUsageRates;
		public Pair<int, int> volumeLimit;

		public Configuration ()
		{
			presetUsageLimitations = new Dictionary<Preset.Type, int> ();
			presetUsageRates = new Dictionary<Preset.Type, int> ();
			volumeLimit = new Pair<int, int> (0, 0);
		}

		public bool NeedAmmoTerminal { get; private set; }
		public bool NeedHealTerminal { get; private set; }

		/// <summary>
		/// No cached result, so a setter called later changes the answer on the next read.
		/// </summary>
		public bool IsCorrectlyConfiguried{ get { return CheckIsConfigurationCorrect (); } }

		public Configuration SetUsageLimitation (Preset.Type type, int limit)
		{
			// Setting the same type twice overwrites the earlier value rather than throwing, so
			// the dictionary holds one entry per preset type.
			if (presetUsageLimitations.ContainsKey(type))
				presetUsageLimitations[type] = limit;
			else
				presetUsageLimitations.Add (type, limit);
			return this;
		}

		public Configuration SetUsageRate (Preset.Type type, int rate)
		{
			if (presetUsageRates.ContainsKey(type))
				presetUsageRates[type] = rate;
			else
				presetUsageRates.Add (type, rate);
			return this;
		}
			
		public Configuration SetVolumeLimit (int min, int max)
		{
			volumeLimit.X = min;
			volumeLimit.Y = max;
			return this;
		}

		public void SetTerminals (bool needAmmoTerminal, bool needHealTerminal)
		{
			NeedAmmoTerminal = needAmmoTerminal;
			NeedHealTerminal = needHealTerminal;
		}

		private bool CheckIsConfigurationCorrect () {
			// Exactly three distinct preset types must be set in each dictionary; two or four
			// entries both fail.
			bool hasUsageLimitations = presetUsageLimitations.Count == 3;
			bool hasUsageRates = presetUsageRates.Count == 3;
			// Only positivity is checked: SetVolumeLimit(0, 10) fails, while SetVolumeLimit(5, 10)
			// passes.
			bool hasVolumeLimit = volumeLimit.X > 0 && volumeLimit.Y > 0;
			return hasUsageLimitations && hasUsageRates && hasVolumeLimit;
		}
	}
}
