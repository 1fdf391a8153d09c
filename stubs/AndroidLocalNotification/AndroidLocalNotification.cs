// Stand-in for the Android local notification plugin (AndroidLocalNotification): nothing is shown;
// each call is printed.
using System;
using UnityEngine;

public class AndroidLocalNotification
{
    public enum NotificationExecuteMode { Inexact }

    /// <summary>
    /// Here bgColor, sound, vibrate, lights, bigIcon and executeMode are ignored; the plugin
    /// applies them to the notification.
    /// </summary>
    public static void SendNotification(int id, long delay, string title, string message, Color bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
        NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        Console.WriteLine("[Notification] scheduled " + id + " in " + delay + " s: " + title + ": " + message);
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message,
        Color bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Console.WriteLine("[Notification] scheduled " + id + " in " + delay + " s, every " + timeout + " s: " + title + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        Console.WriteLine("[Notification] cancelled " + id);
    }
}
