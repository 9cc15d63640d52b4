/*
 * Fires cannonballs in one direction at fixed intervals until it explodes, then shows debris
 * particles and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cannon : MonoBehaviour, Explodable {

    public GameObject cannonBallPrefab;
    public GameObject cannonSpriteGameObject;
    public GameObject destroyedParticleGameObject;
    public ParticleSystem destroyedParticles;
    public ParticleSystem shootParticles;

    private float timer;
    private bool isDestroyed = false;
    private Animator animator;

    public float sleepTime = 2f;
    private int direction = 1;


    void Awake() {
        animator = GetComponent<Animator>();
    }

    void Update() {
        if (GameController.i.isGamePaused()) return;
        if (isDestroyed) return;

        timer += Time.deltaTime;
        // Reaching sleepTime only sets the shoot animator trigger; the ball is spawned in shoot.
        // The timer restarts at 0, so any overshoot is dropped.
        if (timer >= sleepTime) {
            startShooting();
            timer = 0;
        }
    }

    public void setDirection(int dir, float _sleepTime) {
        direction = dir;
        sleepTime = _sleepTime;
        // Starts partway into the interval, so the first shot comes after between 0 and sleepTime
        // seconds.
        timer = UnityEngine.Random.Range(0, sleepTime);
    }

    void startShooting() {
        animator.SetTrigger("shoot");
    }

    public void shoot() {
        // shoot is public and can run after explode has set the flag, so the flag is checked again
        // here.
        if (!isDestroyed) {
            AudioManager.i.PlayOneShot("cannonball_shot");

            shootParticles.Play();
            // Spawns the ball 3 units ahead along direction, at the prefab's own z, parented under
            // the GameController.
            var position = new Vector3(transform.position.x + 3 * direction, transform.position.y, cannonBallPrefab.transform.position.z);
            GameObject cannonball = Instantiate(cannonBallPrefab, position, Quaternion.identity);
            cannonball.transform.parent = GameController.i.transform;
            cannonball.GetComponent<CannonBall>().setDirection(direction);
        }
    }

    public void explode() {
        isDestroyed = true;
        destroyedParticles.startColor = GameController.i.getCurrentPalette().foreground;
        cannonSpriteGameObject.SetActive(false);
        destroyedParticleGameObject.SetActive(true);
        StartCoroutine(waitAndDestroy());
    }

    IEnumerator waitAndDestroy() {
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}
