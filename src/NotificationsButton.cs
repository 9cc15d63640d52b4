/*
 * Toggles LocalNotificationsManager.isEnabled and shows the on or off sprite to match, at start
 * and after each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationsButton : MonoBehaviour 
{
    public Sprite onSprite;
    public Sprite offSprite;
    public Image image;


    void Start() {
        updateSprite ();
    }

    void updateSprite() {
        image.sprite = LocalNotificationsManager.i.isEnabled ? onSprite : offSprite;
    }

    public void onClick() {
        GameMenuController.playClickSound ();
        LocalNotificationsManager.i.isEnabled = !LocalNotificationsManager.i.isEnabled;
        updateSprite ();
    }
}
