/*
 * Thin wrapper over NotificationManager. Scheduling passes everything through with a fixed icon,
 * cancelling also calls CancelAll, registration does nothing, and isActive always returns true.
 */
using System;
using UnityEngine;

public class LocalNotifications {

    public LocalNotifications() {

    }

    public void registerForNotifications()
    {
    }

    public void scheduleNotification(int id, TimeSpan timeSpan, string headerText, string text, Color color)
    {
        NotificationManager.Send(id, timeSpan, headerText, text, color, NotificationIcon.Joe);
    }

    public void cancelNotifications(int id)
    {
        NotificationManager.Cancel(id);
        NotificationManager.CancelAll();
    }

    public bool isActive()
    {
        return true;
    }
}
