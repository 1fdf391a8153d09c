/*
 * Schedules Android local notifications and remembers their ids so they can be cancelled later,
 * even from a new session. Each send method first calls AddSavedNotifications, which picks the
 * next free id, appends it to a JSON list stored in PlayerPrefs and leaves it in
 * lastNotificationId. The send call then passes that id to AndroidLocalNotification.
 * CancelAllNotifications reads the stored list, cancels each id, then clears the list and the
 * counter. Advanced notifications are not supported here, and CanSendAdvancedNotifications reports
 * false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeadShell.Notifications.NotificationProviders
{
    public class AndroidNotificationProvider : INotificationProvider
    {
        #region Static fields and constants

        private const String savedNotifPrefsKey = "AndroidNotificationProvider.SavedNotifications";
        private const String notifyIconBigFile = "notify_icon_big";

        #endregion

        #region Nested classes

        /// <summary>
        /// JsonUtility needs an object at the top level, so the id list is wrapped in this class
        /// before it is stored or read.
        /// </summary>
        [Serializable]
        private class SavedNotificationList
        {
            #region Public fields and properties

            public List<Int32> Notifications;

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Counter starts at 0 in every new instance, while the stored list survives restarts; the
        /// next id skips those still in the list.
        /// </summary>
        private Int32 lastNotificationId;
        private readonly Color color = new Color32(023, 032, 042, 001);

        #endregion

        #region Public fields and properties

        public Boolean CanSendAdvancedNotifications
        {
            get { return false; }
        }

        #endregion

        #region Public methods

        public void SendNotification(String title, String message, TimeSpan delay)
        {
            this.AddSavedNotifications();
            // Convert.ToInt64 rounds the seconds to the nearest whole number, with ties going to
            // the even one: a delay of 1.5 s becomes 2 and 2.5 s also becomes 2.
            AndroidLocalNotification.SendNotification(this.lastNotificationId, Convert.ToInt64(delay.TotalSeconds), title,
                message, this.color, true, false, true, notifyIconBigFile,
                AndroidLocalNotification.NotificationExecuteMode.Inexact);
        }

        public void SendRepeatingNotification(String title, String message, TimeSpan delay,
            RepeatIntervals repeatInterval)
        {
            this.AddSavedNotifications();
            // The interval goes through ConvertRepeatInterval (Day gives 86400 seconds). The id
            // has already been saved at this point, so an unknown interval throws after the id is
            // recorded.
            AndroidLocalNotification.SendRepeatingNotification(this.lastNotificationId, Convert.ToInt64(delay.TotalSeconds),
                Convert.ToInt64(this.ConvertRepeatInterval(repeatInterval).TotalSeconds), title, message, this.color,
                true, true, true, notifyIconBigFile);
        }

        public void SendAdvancedNotification(String title, String message, TimeSpan delay, String resourceFileName,
            String categoryId, int exploreTime)
        {
            Debug.LogErrorFormat("Advanced notifications is not supported");
        }

        public void CancelAllNotifications()
        {
            // The list comes fresh from PlayerPrefs, so ids saved by earlier instances are
            // cancelled as well.
            foreach (var notifyId in this.GetSavedNotifications())
            {
                AndroidLocalNotification.CancelNotification(notifyId);
            }

            // An empty string is read back by GetSavedNotifications as an empty list.
            PlayerPrefs.SetString(savedNotifPrefsKey, String.Empty);
            this.lastNotificationId = 0;
        }

        #endregion

        #region Private methods

        private List<Int32> GetSavedNotifications()
        {
            var json = PlayerPrefs.GetString(savedNotifPrefsKey, String.Empty);
            // An empty or missing key skips JsonUtility. A null result or a null field both give
            // an empty list, and a copy is returned so callers can change it freely.
            var saved = String.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<SavedNotificationList>(json);
            return saved == null || saved.Notifications == null
                ? new List<Int32>()
                : new List<Int32>(saved.Notifications);
        }

        /// <summary>
        /// Example: the stored list is [1,2] and a new instance starts with the counter at 0. The
        /// counter goes to 1, skips 1 and 2 and ends at 3, and the stored list becomes [1,2,3].
        /// </summary>
        private void AddSavedNotifications()
        {
            this.lastNotificationId++;
            var notifications = GetSavedNotifications();
            // Ids still recorded from an earlier session are skipped, so a pending one is not overwritten.
            while (notifications.Contains(this.lastNotificationId))
                this.lastNotificationId++;
            notifications.Add(this.lastNotificationId);
            PlayerPrefs.SetString(savedNotifPrefsKey,
                JsonUtility.ToJson(new SavedNotificationList { Notifications = notifications }));
        }

        /// <summary>
        /// Only Minute and Day are mapped; any other value throws.
        /// </summary>
        private TimeSpan ConvertRepeatInterval(RepeatIntervals repeatInterval)
        {
            switch (repeatInterval)
            {
                case RepeatIntervals.Minute:
                    return TimeSpan.FromMinutes(1);
                case RepeatIntervals.Day:
                    return TimeSpan.FromDays(1);
                default:
                    throw new ArgumentOutOfRangeException("repeatInterval", "Unknown repeat interval: " + repeatInterval);
            }
        }

        #endregion
    }
}
