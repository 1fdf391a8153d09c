/*
 * Runs one-off migrations of saved player data, each at most once per install. One stored data
 * version records the highest migration done. Run(priority) executes that priority's
 * higher-numbered scripts in ascending order and stores each version as soon as its script
 * finishes. If two scripts share a version, the constructor logs an error and Run does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    public class DataUpdateScriptsExecutor
    {
        private bool isInit;
        private const string DataVersionKey = "DataUpdateScriptsExecutor.DataVersion";
        private List<IDataUpdateScript> baseDataUpdateScripts;

        public DataUpdateScriptsExecutor()
        {
            if (!FillAndCheckUpdateScripts())
            {
                Debug.LogError("DataUpdateScriptsExecutor: invalid update scripts");
                isInit = false;
            }
            else
            {
                isInit = true;
            }
        }

        public int DataVersion
        {
            get { return PlayerPrefs.GetInt(DataVersionKey, 0); }
            private set { PlayerPrefs.SetInt(DataVersionKey, value); }
        }

        /// <summary>
        /// The stored version is shared by all priorities, so priority 0 must run before priority 1
        /// on the same install. On version 0, Run(1) would store 4, and a later Run(0) would then
        /// skip versions 1 to 3.
        /// </summary>
        public void Run(int priority)
        {
            if (!isInit)
            {
                return;
            }

            IOrderedEnumerable<IDataUpdateScript> scriptsToExecute = baseDataUpdateScripts
                .Where(s => s.DataVersion > DataVersion && s.Priority == priority).OrderBy(s => s.DataVersion);

            foreach (IDataUpdateScript script in scriptsToExecute)
            {
                script.Run();
                // Stored after each script, so if a later one throws, the finished ones are not
                // repeated next time.
                DataVersion = script.DataVersion;
            }
        }

        private bool FillAndCheckUpdateScripts()
        {
            baseDataUpdateScripts = new List<IDataUpdateScript>();
            baseDataUpdateScripts.Add(new DataUpdateScripts._1IosPremiumTransfer());
            baseDataUpdateScripts.Add(new DataUpdateScripts._2AndroidCancelOldNotifs());
            baseDataUpdateScripts.Add(new DataUpdateScripts._3SoundSettingsTransfer());
            baseDataUpdateScripts.Add(new DataUpdateScripts._4AchievementsFix());

            foreach (IDataUpdateScript script in baseDataUpdateScripts)
            {
                IDataUpdateScript otherScript = (from s in baseDataUpdateScripts
                    where s != script && s.DataVersion == script.DataVersion
                    select s).FirstOrDefault();
                if (otherScript != null)
                {
                    Debug.LogErrorFormat(
                        "DataUpdateScriptsExecutor: there are two update scripts with same DataVersion {0}: {1} and {2}",
                        script.DataVersion, script, otherScript);
                    return false;
                }
            }

            return true;
        }
    }
}
