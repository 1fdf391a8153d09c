/*
 * Implements the notification interface by only writing each call and its arguments to the Unity
 * log, so nothing is scheduled or cancelled. Like the Android provider, it reports that advanced
 * notifications are unavailable and logs an error if one is requested.
 */
using System;
using UnityEngine;

namespace DeadShell.Notifications.NotificationProviders
{
    public class DummyNotificationProvider : INotificationProvider
    {
        public void CancelAllNotifications()
        {
            Debug.Log("Cancel all notifications");
        }

        public void SendNotification(String title, String message, TimeSpan delay)
        {
            Debug.LogFormat("Send notification: title = {0}, message = {1}, delay = {2}", title, message, delay);
        }

        public void SendRepeatingNotification(String title, String message, TimeSpan delay, RepeatIntervals repeatInterval)
        {
            Debug.LogFormat("Send repeating notification: title = {0}, message = {1}, delay = {2}, repeat interval = {3}", title, message, delay, repeatInterval);
        }

        public Boolean CanSendAdvancedNotifications {
            get { return false; }
        }

        /// <summary>
        /// Logged as an error so that callers which ignore CanSendAdvancedNotifications show up in
        /// the console.
        /// </summary>
        public void SendAdvancedNotification(String title, String message, TimeSpan delay, String resourceFileName, String categoryId, int exploreTime)
        {
            Debug.LogErrorFormat("Advanced notifications is not supported");
        }
    }
}
