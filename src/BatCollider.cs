/*
 * Forwards trigger entries on this collider to the Bat found among its parents in Awake.
 */
using UnityEngine;

public class BatCollider : MonoBehaviour {

    private Bat bat;

    void Awake() {
        bat = GetComponentInParent<Bat>();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        bat.onCollide(collider);
    }
}
