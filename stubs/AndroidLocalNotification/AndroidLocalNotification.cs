// Stand-in for the Android local notification plugin (AndroidLocalNotification): nothing is shown;
// scheduled notifications are kept in Scheduled (by id) until cancelled, and each call is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidLocalNotification
{
    public enum NotificationExecuteMode { Inexact }

    // Id -> "title: message" of every notification scheduled and not cancelled.
    public static readonly Dictionary<int, string> Scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delay, string title, string message, Color bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
        NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        Scheduled[id] = title + ": " + message;
        Console.WriteLine("[Notification] scheduled " + id + " in " + delay + " s: " + title + ": " + message);
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message,
        Color bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Scheduled[id] = title + ": " + message;
        Console.WriteLine("[Notification] scheduled " + id + " in " + delay + " s, every " + timeout + " s: " + title + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
        Console.WriteLine("[Notification] cancelled " + id);
    }
}
