/*
 * Cancels the most recent local notifications counted by the old saved id, then deletes that
 * manager's saved keys.
 */
using UnityEngine;

namespace DeadShell.DataUpdateScripts
{
    public class _2AndroidCancelOldNotifs : IDataUpdateScript
    {
        public int DataVersion
        {
            get { return 2; }
        }

        public int Priority
        {
            get { return 0; }
        }

        public void Run()
        {
            // The stored value minus 1 is taken as the highest id, and the six ids up to it are
            // cancelled. With no key this gives 0 and nothing is cancelled. A stored 4 gives the
            // range -2..3, so ids 1, 2 and 3 are cancelled.
            int lastNotificationId = PlayerPrefs.GetInt("NotificationManager.lastNotificationId", 1) - 1;

            for (int j = lastNotificationId - 5; j <= lastNotificationId; j++)
            {
                if (j < 1)
                {
                    // Ids below 1 were never handed out, so they are skipped and the rest of the
                    // range is still cancelled.
                    continue;
                }
                AndroidLocalNotification.CancelNotification(j);
            }

            PlayerPrefs.DeleteKey("NotificationManager.lastNotificationId");
            PlayerPrefs.DeleteKey("NotificationManager.LaunchReminder1Day");
            PlayerPrefs.DeleteKey("NotificationManager.LaunchReminder3Day");
            PlayerPrefs.DeleteKey("NotificationManager.LaunchReminder7Day");
            PlayerPrefs.DeleteKey("NotificationManager.LaunchReminder14Day");
            PlayerPrefs.DeleteKey("NotificationManager.ExplorationEnded");
            PlayerPrefs.DeleteKey("NotificationManager.EnergyRestored");
        }
    }
}
