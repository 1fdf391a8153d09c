/*
 * A contract for scheduling local notifications on a platform after a delay, once, repeating, or
 * with a resource file, category and explore time, and for cancelling all scheduled ones.
 */
using System;

namespace DeadShell.Notifications
{
    /// <summary>
    /// Schedules and cancels local notifications on one platform.
    /// </summary>
    public interface INotificationProvider
    {
        Boolean CanSendAdvancedNotifications { get; }

        void SendNotification(String title, String message, TimeSpan delay);

        void SendRepeatingNotification(String title, String message, TimeSpan delay, RepeatIntervals repeatInterval);

        void SendAdvancedNotification(String title, String message, TimeSpan delay, String resourceFileName, String categoryId, int exploreTime);

        void CancelAllNotifications();
    }
}
