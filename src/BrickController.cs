/*
 * Plays the blink animation when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class BrickController : MonoBehaviour {
    public Animation anim;
    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            anim.Play("blink");
        }
    }
}
