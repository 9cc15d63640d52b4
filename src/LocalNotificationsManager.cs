/*
 * Schedules local reminders when the app is paused and cancels them on resume, but only if the
 * player enabled notifications. The state (Unasked, Enabled or Disabled) is loaded from Prefs in
 * Awake and saved whenever isEnabled is set, so this class never returns it to Unasked. On pause,
 * one gift notification is scheduled, chosen by whether a free gift is available now, plus a poke
 * notification. Both use localized texts and notificationColor.
 */
using UnityEngine;
using System;
using I2.Loc;

public class LocalNotificationsManager : MonoBehaviour {
    public enum NotificationsState {
        Unasked,
        Enabled,
        Disabled
    }

    public static LocalNotificationsManager i;
	private LocalNotifications localNotifications;
	
	public int forgotToOpenDelayInSeconds = 5;
	
	/// <summary>
	/// setPokeNotification passes this to TimeSpan.FromHours, so the default fires 21 hours after
	/// pausing, not at 21:00.
	/// </summary>
	public int pokeNotificationTimeInHour = 21;
	
	public Color notificationColor;
	
	private NotificationsState notificationsState; 

    private readonly int NOTIFICATION_GIFT_ID = 1;
    private readonly int NOTIFICATION_POKE_ID = 2;

    #region Properties

    public bool isEnabled {
		get {
			return notificationsState == NotificationsState.Enabled;
		}

		set {
			// Registration runs only when enabling; disabling just records the state.
			if (value) {
				localNotifications.registerForNotifications();
			}

            notificationsState = value ? NotificationsState.Enabled : NotificationsState.Disabled;     
			Prefs.saveLocalNotificationsState((int) notificationsState);
		}
    }

    #endregion

    public bool isUnasked() {
        return notificationsState == NotificationsState.Unasked;
    }
	
	void Awake () {
		i = this;

        localNotifications = new LocalNotifications();
        notificationsState = (NotificationsState) Prefs.loadLocalNotificationsState();
	}
	
	void Start () {
		// Because cancelNotifications also calls CancelAll, this clears every pending notification
		// at launch.
		localNotifications.cancelNotifications (NOTIFICATION_GIFT_ID);
	}

	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus)
			onPause ();
		else
			onResume ();
	}
	
	private void onPause () {
		if (isEnabled && localNotifications.isActive ()) {
            setNotifications();
		}
    }

    private void setNotifications() {
        // A gift already waiting gets a reminder after forgotToOpenDelayInSeconds (5 s by
        // default); otherwise the reminder fires after the span from getNextGiftTimeSpan.
        if (GiftModel.i.isFreeGiftAvailable())
        {
            setForgotToOpenNotification();
        } else {
            setFreeGiftAvailableNotification();
        }

        setPokeNotification();
    }

    private void setPokeNotification()
    {
        localNotifications.scheduleNotification(NOTIFICATION_POKE_ID,
                                                TimeSpan.FromHours(pokeNotificationTimeInHour),
                                                ScriptLocalization.Get("NOTIFICATION_HEAD_TEXT"),
                                                ScriptLocalization.Get("NOTYFICATION_POKE_TEXT"),
                                                notificationColor);
    }

    private void setFreeGiftAvailableNotification()
    {
        localNotifications.scheduleNotification(NOTIFICATION_GIFT_ID,
                                                GiftModel.i.getNextGiftTimeSpan(),
                                                ScriptLocalization.Get("NOTIFICATION_HEAD_TEXT"),
                                                ScriptLocalization.Get("NOTIFICATION_FREE_GIFT_AVAILABLE"),
                                                notificationColor);
    }

    private void setForgotToOpenNotification () {
        localNotifications.scheduleNotification (NOTIFICATION_GIFT_ID,
                                                 TimeSpan.FromSeconds (forgotToOpenDelayInSeconds),
                                                 ScriptLocalization.Get ("NOTIFICATION_HEAD_TEXT"),
                                                 ScriptLocalization.Get ("NOTIFICATION_FORGOT_TO_OPEN"),
                                                 notificationColor);
    }

    private void onResume () {
        localNotifications.cancelNotifications (NOTIFICATION_GIFT_ID);
        localNotifications.cancelNotifications (NOTIFICATION_POKE_ID);
    }
}
