/*
 * Forwards trigger hits to the parent CannonBall, but ignores any that arrive during its first 0.1
 * seconds of frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonBallCollider : MonoBehaviour {

    CannonBall cannonball;
    float delayed = 0.1f;

    void Awake() {
        cannonball = GetComponentInParent<CannonBall>();
    }

    void Update() {
        if (delayed > 0) {
            delayed -= Time.deltaTime;
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (delayed <= 0f) {
            cannonball.onCollide(collider);
        }
    }

}
