using UnityEngine;
using System;
using System.Collections.Generic;

namespace DeadShell
{
	/// <summary>
	/// Holds rows of level number with health and damage percentages, parsed from the
	/// "difficultycurve" table; lookups assume rows arrive sorted by ascending level number.
	/// </summary>
	public class DifficultyManager : Singleton<DifficultyManager>, IConfigParser{
		private List<LevelDifficultyInfo> levelDifficulty;

		public DifficultyManager()
		{
		}
			
		public string TableKey {
			get;
			set;
		}

		public void Init(){
			levelDifficulty = new List<LevelDifficultyInfo> ();
			InitTableKey ("difficultycurve");
		}

		/// <summary>
		/// Modifieds damage in accordance to level
		/// </summary>
		/// <returns>The damage.</returns>
		/// <param name="orig">Orig.</param>
		/// <param name="levelNum">Level number.</param>
		public int ModifiedDamage(int orig, int levelNum){
			// The modifier is a percentage: orig 40 at modifier 150 gives 40 * 150 / 100 = 60,
			// truncated toward zero.
			return (int)(orig * GetDamageModifier(levelNum) / 100f);
		}
		/// <summary>
		/// Gets the damage modifier
		/// </summary>
		/// <returns>The damage modifier.</returns>
		/// <param name="levelNum">Level number.</param>
		public int GetDamageModifier(int levelNum){
			// A level at or below the first row's level gets the first row; otherwise the last row
			// whose level is at or below it wins, so rows act as step thresholds.
			for (int i = 0; i < levelDifficulty.Count; i++) {
				if (i == 0 && levelNum <= levelDifficulty [i].LevelNum)
					return levelDifficulty [i].DamageModifier;
				else if (i != 0 && (levelNum >= levelDifficulty[i-1].LevelNum) && (levelNum < levelDifficulty[i].LevelNum))
					return levelDifficulty [i-1].DamageModifier;
			}
			// Levels at or beyond the last row's level match no branch and get the last row; only
			// an empty table yields 0.
			return levelDifficulty.Count > 0 ? levelDifficulty [levelDifficulty.Count - 1].DamageModifier : 0;
		}
		/// <summary>
		/// Modifieds health in accordance to level
		/// </summary>
		/// <returns>The health.</returns>
		/// <param name="orig">Orig.</param>
		/// <param name="levelNum">Level number.</param>
		public int ModifiedHealth(int orig, int levelNum){
			return (int)(orig * GetHealthModifier(levelNum) / 100f);
		}
		/// <summary>
		/// Gets the health modifier
		/// </summary>
		/// <returns>The health modifier.</returns>
		/// <param name="levelNum">Level number.</param>
		public int GetHealthModifier(int levelNum){
			// Same step lookup as GetDamageModifier; levels past the last row also get the last row here.
			for (int i = 0; i < levelDifficulty.Count; i++) {
				if (i == 0 && levelNum <= levelDifficulty [i].LevelNum)
					return levelDifficulty [i].HealthModifier;
				else if (i != 0 && (levelNum >= levelDifficulty[i-1].LevelNum) && (levelNum < levelDifficulty[i].LevelNum))
					return levelDifficulty [i-1].HealthModifier;
			}
			return levelDifficulty.Count > 0 ? levelDifficulty [levelDifficulty.Count - 1].HealthModifier : 0;
		}

		public void InitTableKey (string key)
		{
			TableKey = key;
		}

		public void ParseLine (string[] parsed, string currentHeader)
		{
			// Columns are level number, health percent, damage percent; a non-numeric cell throws
			// from Convert.ToInt32.
			int lvlNum = Convert.ToInt32 (parsed [0]);
			int hModifier = Convert.ToInt32 (parsed [1]);
			int dModifier = Convert.ToInt32 (parsed [2]);
			levelDifficulty.Add (new LevelDifficultyInfo (lvlNum, hModifier, dModifier));
		}

	}
}
