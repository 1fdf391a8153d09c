/*
 * Tracks progress for each Achiev value as a float percentage from 0 to 100, keeps it in
 * PlayerPrefs and sends it to a social network service. Game code calls the Register methods,
 * which raise one or more entries through IncreaseAchieve. That method saves right away and
 * reports whether anything changed, and only then is SyncAchievs called to push floored integer
 * percentages. The constructor loads saved progress first and registers a callback through which
 * server values can raise local progress but never lower it. Every method indexes the dictionary
 * by enum value, so they rely on Load having created an entry for each key they use.
 */
using System;
using System.Collections.Generic;
using HeroCraftSDK.API;
using HeroCraftSDK.Extern.DataTypes;
using UnityEngine;

namespace DeadShell
{
    public class AchievManager : Singleton<AchievManager>
    {
        // определение достижений
        public enum Achiev
        {
            // основные
            FirstBlood = 0,
            BaptismWithFire,
            FirstQuest,
            RealFighter,
            ShrapnelFighter,
            UpgradeMerc,
            AtAnyCost,
            BoxDestroyer,
            Butcher,
            HellMachinegunner,
            ToTheRest,
            MasterOfKills,
            GhostBuster,
            DemonCrusher,
            Weaponary,
            DawnOfTheDead,
            ForceMove,
            NearDeath,
            Undefeated,
            // скрытые
            ReadyToFight,
            PathToSuccess,
            SeriousMan,
            
            GodOfWar,
            HumanityChampion,
        }

        // хранение текущих значений
        private Dictionary<int, float> achievRealProgress = new Dictionary<int, float>();

        public AchievManager()
        {
            // Load must run before anything reads achievRealProgress, because the callback
            // registered next compares server data against these loaded values.
            Load();
            // колбек который вызывается при получениии данных по ачивкам от SDK
            SocialNetwork.SetSyncAchievementsCB(SyncAchievCallback);
        }

        #region В игре вызываем эти функции когда соответствующие события достигают цели
        public void RegisterMercUpgrade()
        {
            // The single | evaluates both sides, so the hidden counter still advances when the
            // first call returns true, which || would skip. UpgradeMerc completes on the first
            // upgrade and ReadyToFight after 20 (5 × 20 = 100).
            if (IncreaseAchieve(Achiev.UpgradeMerc, 100) | IncreaseAchieve(Achiev.ReadyToFight, 5)) // скрытая 
                SyncAchievs();
        }

        public void RegisterGatherCredits(int val)
        {
            // Progress scales with the amount and adds up over calls: ToTheRest reaches 100 at
            // 5000 credits in total (0.02 × 5000) and SeriousMan at 50000.
            if (IncreaseAchieve(Achiev.ToTheRest, 0.02f * val) | IncreaseAchieve(Achiev.SeriousMan, 0.002f * val)) // скрытая
                SyncAchievs();
        }

        public void RegisterAllMercsOpened()
        {
            if (IncreaseAchieve(Achiev.GodOfWar, 100))
                SyncAchievs();
        }

        public void RegisterShotgunKill()
        {
            if (IncreaseAchieve(Achiev.ShrapnelFighter, 100))
                SyncAchievs();
        }

        public void RegisterOnePercentKill()
        {
            if (IncreaseAchieve(Achiev.NearDeath, 100))
                SyncAchievs();
        }

        public void RegisterNewWeapon()
        {
            if (IncreaseAchieve(Achiev.Weaponary, 10))
                SyncAchievs();
        }

        public void RegisterQuestComplete()
        {
            if (IncreaseAchieve(Achiev.FirstQuest, 100) | IncreaseAchieve(Achiev.PathToSuccess, 1)) // скрытая
                SyncAchievs();
        }

        public void RegisterBoxDestroy()
        {
            if (IncreaseAchieve(Achiev.BoxDestroyer, 2))
                SyncAchievs();
        }

        public void RegisterCorpseSearch()
        {
            // At 0.667 per search it takes 150 searches: 149 give 99.383, and 150 give 100.05,
            // which the clamp cuts to 100.
            if (IncreaseAchieve(Achiev.AtAnyCost,  0.667f))
                SyncAchievs();
        }

        public void RegisterRaidComplete()
        {
            if (IncreaseAchieve(Achiev.BaptismWithFire, 100) | IncreaseAchieve(Achiev.ForceMove, 2)) // скрытая
                SyncAchievs();
        }

        public void RegisterMonsterKill(Monster.MnFamily monsterFamily, bool isChaingun)
        {
            // Each kill feeds several counters at once: FirstBlood completes on the first kill,
            // RealFighter after 25, Butcher after 1000, MasterOfKills after 2500, DemonCrusher
            // after 5000, Undefeated after 10000 and HumanityChampion after 20000.
            bool changed = IncreaseAchieve(Achiev.FirstBlood, 100);
            changed |= IncreaseAchieve(Achiev.RealFighter, 4);
            changed |= IncreaseAchieve(Achiev.Butcher, 0.1f);
            changed |= IncreaseAchieve(Achiev.MasterOfKills, 0.04f);
            changed |= IncreaseAchieve(Achiev.DemonCrusher, 0.02f);
            changed |= IncreaseAchieve(Achiev.Undefeated, 0.01f);
            changed |= IncreaseAchieve(Achiev.HumanityChampion, 0.005f);

            // Family-specific counters: DawnOfTheDead needs 250 zombie kills, GhostBuster 100
            // ghost kills and HellMachinegunner 250 chaingun kills.
            if (monsterFamily == Monster.MnFamily.Zombies)
                changed |= IncreaseAchieve(Achiev.DawnOfTheDead, 0.4f);

            if (monsterFamily == Monster.MnFamily.Ghosts)
                changed |= IncreaseAchieve(Achiev.GhostBuster, 1);

            if (isChaingun)
                changed |= IncreaseAchieve(Achiev.HellMachinegunner, 0.4f);

            // A kill triggers one sync, and only when at least one counter was still open.
            if (changed)
                SyncAchievs();
        }

        #endregion
        
        /// <summary>
        /// Returns true whenever the achievement was still below 100, even for a zero val, so
        /// callers sync. Once an entry reaches 100 it is left untouched and calls return false
        /// without saving. A negative val lowers progress, but the clamp keeps it at 0 or above.
        /// </summary>
        private bool IncreaseAchieve(Achiev ach, float val)
        {
            if (!IsAchievReached(ach))
            {
                // сохраняем дробные части, но округляем до целых только при отправке в социальную сеть
                // Rounded to thousandths, so 1000 kills at 0.1 reach 100 and not a float sum just below it.
                achievRealProgress[(int)ach] = Mathf.Clamp((float)System.Math.Round(achievRealProgress[(int)ach] + val, 3), 0, 100);
                // Saving on each increment means the whole PlayerPrefs string is rebuilt for every
                // kill or pickup.
                Save();
                return true;
            }
            return false;
        }

        private bool IsAchievReached(Achiev ach)
        {
            return achievRealProgress[(int) ach] >= 100;
        }

        // отсылка достижений в сторонний сервис
        public void SyncAchievs()
        {
            // Without a login nothing is sent, and local progress goes out with the next sync made
            // while logged in.
            if (!SocialManager.Instance.IsLogined())
                return;

            var achievs = new Dictionary<int, int>(); // для SDK используем свой словарь
            foreach (var pair in achievRealProgress)
            {
                // Flooring means only a full 100 is reported as complete, so 99.98 goes out as 99.
                achievs.Add(pair.Key, Mathf.Clamp((int)Mathf.Floor(pair.Value), 0, 100));
            }

            SocialNetwork.SyncAchievements(SocialManager.Instance.ActualSocialNetwork, achievs, null);
        }

        // нам прилетели достижения с сервера, мы обновляем свои только если данные с сервера больше наших
        // защита от первого входа, когда наш прогресс равен нулю и что-то отлетает на сервер
        private void SyncAchievCallback(ErrorCodes error, Dictionary<int, int> remoteAchieves, byte[] tag)
        {
            // The error code is not checked, and a null dictionary or one whose size differs from
            // the local one is ignored as a whole.
            if (remoteAchieves != null && remoteAchieves.Count == achievRealProgress.Count)
            {
                bool changed = false;
                foreach (var pair in remoteAchieves)
                {
                    // Keeps the larger value per key, so server data can only raise local
                    // progress. For example, a local 42.7 and a remote 43 gives 43, while a remote
                    // 42 is ignored.
                    if (achievRealProgress[pair.Key] < pair.Value)
                    {
                        achievRealProgress[pair.Key] = pair.Value;
                        changed = true;
                    }
                }

                if (changed)
                    Save();
            }
        }

        private void Save()
        {
            var data = string.Empty;
            foreach (var pair in achievRealProgress)
            {
                // Written as space-separated key_value pairs, for example "0_100 1_2.5", which
                // Load splits back on ' ' and '_'.
                data += (string.IsNullOrEmpty(data) ? string.Empty : " ") + pair.Key + "_" + pair.Value;
            }
            // Load reads this same key name, so changing it loses existing saves.
            PlayerPrefs.SetString("AchievManager.data1", data);
        }

        private void Load()
        {
            var data = PlayerPrefs.GetString("AchievManager.data1", string.Empty);
            if (string.IsNullOrEmpty(data))
            {
                // With no saved data every enum value starts at 0, which gives the full key set
                // the other methods index.
                foreach (int ach in System.Enum.GetValues(typeof(Achiev)))
                {
                    achievRealProgress.Add(ach, 0);
                }
            }
            else
            {
                var dataSplit = data.Split(' ');
                foreach (var split in dataSplit)
                {
                    var pair = split.Split('_');
                    // Keys come only from what was saved, and Add throws on a repeated key.
                    // Convert parses with the current culture, as the float-to-string in Save
                    // writes with it.
                    achievRealProgress.Add(Convert.ToInt32(pair[0]), Convert.ToSingle(pair[1]));
                }
            }
        }
    }
}
