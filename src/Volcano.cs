/*
 * Runs a repeating sleep and eruption cycle for a destructible volcano, shrinking a lava gauge as
 * the next eruption nears and pausing while the game is paused. Each eruption resets isAlreadyHit,
 * so hit reports true once per eruption. explode stops the cycle, swaps the sprite for tinted
 * particles and destroys the object after 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class Volcano : MonoBehaviour, Explodable
{
    public GameObject spriteGameObject;
    public GameObject destroyedParticleGameObject;
    public ParticleSystem destroyedParticles;
    public ParticleSystem eruptParticles;
    public GameObject lavaScalerGameObject;
    public BoxCollider2D boxCollider;

    [HideInInspector]
    public bool isAlreadyHit;

    public float sleepTime = 2f;
    public float eruptTime = 1f;

    private Animator animator;

    private float timer;

    private float eruptTimer;

    private bool isDestroyed;
    private bool isErupting;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

	// Update is called once per frame
	void Update ()
    {
        if (!GameController.i.isGamePaused() && !isDestroyed)
        {
            // eruptTimer is 0 while sleeping and is set back to exactly 0 at the end of each
            // eruption, so this equality test selects the sleep phase.
            if (eruptTimer == 0f)
            {
                timer += Time.deltaTime;

                // Eruption starts one second before the sleep ends. Example with sleepTime 2 and
                // eruptTime 1: erupt at 1 s, the sleep ends at 2 s, and the cycle resets at 3 s.
                if (!isErupting && timer >= sleepTime - 1f)
                {
                    erupt();
                }

                if (timer >= sleepTime)
                {
                    timer = sleepTime;

                    eruptTimer = eruptTime;
                }
            }
            else
            {
                eruptTimer -= Time.deltaTime;

                if (eruptTimer <= 0f)
                {
                    isErupting = false;

                    eruptTimer = 0f;

                    timer = 0f;
                }
            }

            // The lava's x scale falls from 1 to 0 over the sleep, stays 0 while the erupt timer
            // runs, and returns to 1 when timer resets. At timer 1 of sleepTime 2 it is 0.5.
            lavaScalerGameObject.transform.localScale = new Vector3(1f - Mathf.InverseLerp(0f, sleepTime, timer), 1f, 1f);
        }
	}

    public void setSleepTime(float _sleepTime)
    {
        sleepTime = _sleepTime;

        // Starts at a random point before the eruption threshold, so volcanoes with the same sleep
        // time are out of step.
        timer = Random.Range(0f, sleepTime - 1f);
    }

    private void erupt()
    {
        isAlreadyHit = false;

        isErupting = true;

        eruptParticles.Play();

        animator.SetTrigger("erupt");
    }

    public void playEruptSound()
    {
        AudioManager.i.PlayOneShot("vulcano_erupt");
    }

    public void explode()
    {
        isDestroyed = true;

        destroyedParticles.startColor = GameController.i.getCurrentPalette().foreground;

        spriteGameObject.SetActive(false);
        destroyedParticleGameObject.SetActive(true);

        StartCoroutine(waitAndDestroy());
    }

    IEnumerator waitAndDestroy()
    {
        yield return new WaitForSeconds(1.5f);

        Destroy(gameObject);
    }

    public bool hit()
    {
        // Returns true only on the first hit since the last eruption.
        bool value = !isAlreadyHit;

        isAlreadyHit = true;

        return value;
    }
}
