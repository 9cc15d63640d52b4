// Stand-in for the local notifications plug-in (NotificationManager, NotificationIcon): prints
// what is scheduled and cancelled.
using System;
using UnityEngine;

public enum NotificationIcon
{
	Joe
}

public static class NotificationManager
{
	public static void Send(int id, TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
	{
		System.Console.WriteLine("[Notifications] scheduled #" + id + " in " + delay + ": " + title + " - " + message);
	}

	public static void Cancel(int id)
	{
		System.Console.WriteLine("[Notifications] cancelled #" + id);
	}

	public static void CancelAll()
	{
		System.Console.WriteLine("[Notifications] cancelled all");
	}
}
