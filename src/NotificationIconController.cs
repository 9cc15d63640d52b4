/*
 * Badge text: a count of 1 shows "!", and any other value shows the number itself, for example 0
 * as "0" or 3 as "3".
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationIconController : MonoBehaviour
{
    public Text notificationCounter;
    private static int EXCLAMATION_MARK_VALUE = 1;
    
    public void SetNotificationCount(int count) {
        if (count == EXCLAMATION_MARK_VALUE) {
            notificationCounter.text = "!";
        } else {
            notificationCounter.text = count.ToString();
        }
    }
}
