/*
 * Trigger for the magnet pickup: when the player touches it during a game, it counts the pickup,
 * hands the magnet to Hand, and plays the pickup animation and sounds.
 */
using UnityEngine;

public class MagnetController : MonoBehaviour {
	void OnTriggerEnter2D (Collider2D collider) {
		if (!GameController.i.isGameOver () && collider.gameObject.tag == "Player") {
			GameController.i.square.playPickupSound ();
            GameStats.i.runPickupMagnet++;
			
			Hand.i.takeItem (Hand.Items.Magnet);
			GetComponent<Animation> ().Play ();
			AudioManager.i.PlayOneShot ("magnet_pickup");
		}
	}
}
