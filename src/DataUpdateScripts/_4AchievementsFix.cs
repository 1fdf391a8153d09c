/*
 * Raises saved achievement progress to what the player's current stats already imply, then writes
 * the stored string back in the same format. The string is parsed into achievSavedProgress,
 * FixAchievs raises entries, and they are joined again. Priority 1 puts this in a separate Run
 * pass from the priority-0 scripts, and it reads StatManager, Credits, inventory and mercenary
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Perks = GameplaySimulation.SimpleMercs.Perks;

namespace DeadShell.DataUpdateScripts
{
    public class _4AchievementsFix : IDataUpdateScript
    {
        private Dictionary<int, float> achievSavedProgress = new Dictionary<int, float>();

        public int DataVersion
        {
            get { return 4; }
        }

        public int Priority
        {
            get { return 1; }
        }

        public void Run()
        {
            // Nothing is written when the key is missing or empty.
            string loadedData1 = PlayerPrefs.GetString("AchievManager.data1", string.Empty);
            if (!string.IsNullOrEmpty(loadedData1))
            {
                // The format is space-separated id_progress pairs, such as "0_100 1_32". Convert
                // parses the float with the current culture, and a repeated id makes
                // Dictionary.Add throw.
                string[] data1Pairs = loadedData1.Split(' ');
                foreach (string data1Pair in data1Pairs)
                {
                    string[] parts1 = data1Pair.Split('_');
                    achievSavedProgress.Add(Convert.ToInt32(parts1[0]), Convert.ToSingle(parts1[1]));
                }

                FixAchievs();

                string saved1 = string.Empty;
                foreach (KeyValuePair<int, float> pair in achievSavedProgress)
                {
                    // Joined back with single spaces and no trailing separator; the float is
                    // written with the current culture.
                    saved1 += (string.IsNullOrEmpty(saved1) ? string.Empty : " ") + pair.Key + "_" + pair.Value;
                }

                PlayerPrefs.SetString("AchievManager.data1", saved1);
            }
        }

        private void FixAchievs()
        {
            int totalKills = Singleton<StatManager>.Instance.TotalKills;
            int totalQuests = Singleton<StatManager>.Instance.TotalQuests;
            int currentCredits = Singleton<Credits>.Instance.Value;
            // Raids before the current raid id count as completed, so id 5 gives 4.
            int completedRaids = Singleton<PlayerProgressManager>.Instance.CurrentRaidId - 1;
            int weaponryCount = 0;
            foreach (Pair<Weapon.WpType, int> pair in Singleton<GlobalInventory>.Instance.GetWeapons())
            {
                weaponryCount += pair.Y;
            }

            int upgradeCount = 0;
            foreach (Mercenarie mercenarie in Singleton<Mercenaries>.Instance.GetAll())
            {
                foreach (KeyValuePair<Perks.PerkType, int> pair in mercenarie.PerkLevels)
                {
                    upgradeCount += pair.Value;
                }
            }

            // Every enum value needs a saved entry, or the lookup throws KeyNotFoundException.
            // Entries at 100 or more are skipped, and values with no case below stay at 0, so they
            // are never raised.
            foreach (AchievManager.Achiev achiev in Enum.GetValues(typeof(AchievManager.Achiev)))
            {
                float currentProgress = achievSavedProgress[(int) achiev];
                if (currentProgress >= 100.0f)
                {
                    continue;
                }

                float newProgress = 0.0f;
                // Each case maps a stat to a percentage. Kills ×4 reaches 100 at 25 kills, ×0.1 at
                // 1000, ×0.04 at 2500, ×0.02 at 5000, ×0.01 at 10000 and ×0.005 at 20000. Quests
                // ×1 reaches 100 at 100. Credits ×0.02 reaches 100 at 5000 and ×0.002 at 50000.
                // Raids ×2 reaches 100 at 50, weapon copies ×10 at 10, and perk levels ×5 at 20.
                switch (achiev)
                {
                    case AchievManager.Achiev.FirstBlood:
                        newProgress = totalKills > 0 ? 100.0f : 0.0f;
                        break;

                    case AchievManager.Achiev.RealFighter:
                        newProgress = totalKills * 4.0f;
                        break;

                    case AchievManager.Achiev.Butcher:
                        newProgress = totalKills * 0.1f;
                        break;

                    case AchievManager.Achiev.MasterOfKills:
                        newProgress = totalKills * 0.04f;
                        break;

                    case AchievManager.Achiev.DemonCrusher:
                        newProgress = totalKills * 0.02f;
                        break;

                    case AchievManager.Achiev.Undefeated:
                        newProgress = totalKills * 0.01f;
                        break;

                    case AchievManager.Achiev.HumanityChampion:
                        newProgress = totalKills * 0.005f;
                        break;

                    case AchievManager.Achiev.FirstQuest:
                        newProgress = totalQuests > 0 ? 100.0f : 0.0f;
                        break;

                    case AchievManager.Achiev.PathToSuccess:
                        newProgress = totalQuests * 1.0f;
                        break;

                    case AchievManager.Achiev.ToTheRest:
                        newProgress = currentCredits * 0.02f;
                        break;

                    case AchievManager.Achiev.SeriousMan:
                        newProgress = currentCredits * 0.002f;
                        break;

                    case AchievManager.Achiev.BaptismWithFire:
                        newProgress = completedRaids > 0 ? 100.0f : 0.0f;
                        break;

                    case AchievManager.Achiev.ForceMove:
                        newProgress = completedRaids * 2.0f;
                        break;

                    case AchievManager.Achiev.Weaponary:
                        newProgress = weaponryCount * 10.0f;
                        break;

                    case AchievManager.Achiev.UpgradeMerc:
                        newProgress = upgradeCount > 0 ? 100.0f : 0.0f;
                        break;

                    case AchievManager.Achiev.ReadyToFight:
                        newProgress = upgradeCount * 5.0f;
                        break;

                    case AchievManager.Achiev.GodOfWar:
                        newProgress = Singleton<Mercenaries>.Instance.IsExistLockedMercenarie() ? 0.0f : 100.0f;
                        break;
                }

                // Capped at 100 and only ever raised, so progress already in the save is never
                // lowered.
                newProgress = Mathf.Min(newProgress, 100.0f);

                if (newProgress > currentProgress)
                {
                    achievSavedProgress[(int) achiev] = newProgress;
                }
            }
        }
    }
}
