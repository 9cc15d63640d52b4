/*
 * Holds the settings for one notification. Sound, vibration and light are on unless turned off.
 */
using UnityEngine;

public class NotificationParams
{
    public int Id;
    public System.TimeSpan Delay;
    public string Title;
    public string Message;
    public string Ticker;
    public NotificationIcon SmallIcon;
    public Color SmallIconColor;
    public string LargeIcon;
    public bool Sound = true;
    public bool Vibrate = true;
    public bool Light = true;
}
