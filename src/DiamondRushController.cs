/*
 * When the player touches this pickup while the game isn't over, it disables its own collider so
 * it fires only once. It then counts the pickup in GameStats, plays its animation and notifies
 * GameController.
 */
using UnityEngine;

public class DiamondRushController : MonoBehaviour {

    GameController gameController;

    Animation anim;

    void Start() {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        anim = GetComponent<Animation>();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (!GameController.i.isGameOver() && collider.gameObject.tag == "Player") {
            var col = GetComponent<BoxCollider2D>();
            col.enabled = false;
            GameStats.i.runPickupDiamondRush++;
            anim.Play();
            gameController.diamondRushPickedUp();
        }
    }
}
