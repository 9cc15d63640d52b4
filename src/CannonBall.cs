/*
 * Moves a projectile sideways each physics step until something makes it explode. A child
 * CannonBallCollider forwards its hits to onCollide, and reaching a "border" explodes the ball.
 * The ball's own trigger only rewards the player for a near miss. After explode, movement and
 * further collisions stop and the object is destroyed half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CannonBall : MonoBehaviour, Explodable {

    public float speed;
    private bool isDestroyed;
    private Animator animator;
    public BoxCollider2D boxCollider;
    int direction = 1;

    private void Awake() {
        animator = GetComponent<Animator>();
    }

    public void setDirection(int dir) {
        direction = dir;
        // The sprite is mirrored against the travel direction: dir 1 gives an x scale of -1, and
        // dir -1 gives 1.
        transform.localScale = new Vector3(-direction, 1, 1);
    }

    void FixedUpdate() {
        if (!isDestroyed) {
            transform.Translate(Vector3.right * direction * speed * Time.fixedDeltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (!GameController.i.isGamePaused() && GameController.i.isGameStarted() && collider.tag == "Player") {
            EffectsController.i.nearMissSparkle(collider.transform.position);
            MissionManager.i.UpdateCurrentMissions(MissionType.NARROWLY_AVOID_CANON_X_TIMES_IN_TOTAL, 1);
        }
    }

    public void onCollide(Collider2D collider) {
        if (!isDestroyed) {
            if (collider.tag == "border") {
                explode();
            }
        }
    }

    public void explode() {
        isDestroyed = true;
        boxCollider.enabled = false;
        animator.SetTrigger("explode");
        StartCoroutine(waitAndDestroy(0.5F));
        AudioManager.i.PlayOneShot("cannonball_hit");
    }

    private IEnumerator waitAndDestroy(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        Destroy(gameObject);
    }

}
