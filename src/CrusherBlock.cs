/*
 * Animates a pair of blocks that close on each other across the level in a repeating cycle. The
 * blocks sleep at their hide positions, shake once deepSleepTime has passed, slide together, hold
 * shut, then slide back. Update advances the sleep and crushed timers only while the game isn't
 * paused, and FixedUpdate moves the blocks in the crushing and back states; setState resets the
 * shared timer on every change. setBorders must run before any movement, because it computes all
 * four target x positions. explode switches to a state that neither loop handles, which freezes
 * the blocks, and swaps in destroyed visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrusherBlock : MonoBehaviour, Explodable {

    const int STATE_SLEEP = 0;
    const int STATE_CRUSHING = 1;
    const int STATE_CRUSHED = 2;
    const int STATE_BACK = 3;
    const int STATE_DESTROYED = 4;

    public GameObject leftBlock;
    public GameObject rightBlock;
  
    public ParticleSystem particles;

    public float sleepTime;
    public float deepSleepTime;
    public float crushedTime;

    public float crushSpeed;
    public float backSpeed;

    private GameController gameController;
    private CameraController cam;

    private int state;
    private float timer;
    private bool isVisible;

    private float leftHideX;
    private float rightHideX;
    private float leftCenterX;
    private float rightCenterX;

    public float shakeStrength;

    private float blockY;

    public ParticleSystem destroyedSpikesLeftParticleSystem;
    public ParticleSystem destroyedSpikesRightParticleSystem;

    public GameObject destroyedLeft;
    public GameObject destroyedRight;
    public GameObject aliveLeft;
    public GameObject aliveRight;

    /// <summary>
    /// Set on the first near miss and never cleared, so each crusher counts toward the mission at
    /// most once.
    /// </summary>
    private bool triggered;

    void Start() {
        gameController = transform.parent.GetComponent<GameController>();
        cam = Camera.main.gameObject.GetComponent<CameraController>();
        setState(STATE_SLEEP);
    }

    void Update() {
        if (!gameController.isGamePaused()) {
            switch (state) {
                case STATE_SLEEP:
                    timer += Time.deltaTime;
                    // Checked before the shake branch, so shaking covers the span from
                    // deepSleepTime up to sleepTime. openBlocks then snaps away the random shake
                    // offset before crushing starts.
                    if (timer >= sleepTime) {
                        openBlocks();
                        setState(STATE_CRUSHING);
                    } else if (timer >= deepSleepTime) {
                        shake();
                    }
                    break;
                case STATE_CRUSHED:
                    timer += Time.deltaTime;
                    if (timer >= crushedTime) {
                        setState(STATE_BACK);
                    }
                    break;
            }
        }
    }

    public void OnSpecialMissionColliderTrigger(Collider2D collider) {
        if (!GameController.i.isGamePaused() 
            && GameController.i.isGameStarted() 
            && !triggered) {
            // Only a pass while the blocks are closing counts as a near miss.
            if (state == STATE_CRUSHING) {
                triggered = true;
                EffectsController.i.nearMissSparkle(collider.transform.position);
                MissionManager.i.UpdateCurrentMissions(MissionType.NARROWLY_AVOID_CRUSHER_X_TIMES_IN_TOTAL, 1);
            }
        }
    }

    private void FixedUpdate() {
        switch (state) {
            case STATE_CRUSHING:
                leftBlock.transform.Translate(Vector3.right * Time.deltaTime * crushSpeed);
                rightBlock.transform.Translate(Vector3.left * Time.deltaTime * crushSpeed);
                // Either block reaching its center target ends the stroke. closeBlocks then snaps
                // both blocks exactly onto their targets, which removes any one-frame overshoot.
                if (leftBlock.transform.position.x >= leftCenterX
                    || rightBlock.transform.position.x <= rightCenterX) {
                    setState(STATE_CRUSHED);
                    closeBlocks();
                    particles.Play();
                    // Sound and camera shake play only once the renderer has reported the crusher
                    // as visible and in-game sound isn't muted.
                    if (isVisible && !gameController.isInGameSoundMuted()) {
                        AudioManager.i.PlayOneShot("crushing_block");
                        cam.shake();
                    }
                }
                break;
            case STATE_BACK:
                leftBlock.transform.Translate(Vector3.left * Time.deltaTime * backSpeed);
                rightBlock.transform.Translate(Vector3.right * Time.deltaTime * backSpeed);
                // The same either-side rule applies on the way back; entering SLEEP restarts the
                // cycle with a fresh timer.
                if (leftBlock.transform.position.x <= leftHideX
                    || rightBlock.transform.position.x >= rightHideX) {
                    setState(STATE_SLEEP);
                    openBlocks();
                }
                break;
        }
    }

    public void setBorders(float leftX, float rightX) {
        // Example: setBorders(-10, 40) gives hide x values of -9 and 39 and a midpoint of 15. The
        // center x values are then 2.95 and 27.05, so each block's position stops 12.05 units from
        // the midpoint on its own side.
        leftHideX = leftX + 1.0f;
        rightHideX = rightX - 1.0f;
        leftCenterX = leftHideX + (rightHideX - leftHideX) / 2 - 12.05f;
        rightCenterX = rightHideX - (rightHideX - leftHideX) / 2 + 12.05f;
        // From here on both blocks share the left block's current y; openBlocks, closeBlocks and
        // shake all use it.
        blockY = leftBlock.transform.position.y;
        openBlocks();
        // The particles sit halfway between the two center positions, which is also the midpoint
        // of the hide positions.
        particles.gameObject.transform.position = 
            new Vector3(leftCenterX + (rightCenterX - leftCenterX) / 2,
                particles.gameObject.transform.position.y,
                particles.gameObject.transform.position.z);
    }

    void openBlocks() {
        leftBlock.transform.position = new Vector3(leftHideX, blockY, leftBlock.transform.position.z);
        rightBlock.transform.position = new Vector3(rightHideX, blockY, rightBlock.transform.position.z);
    }

    void closeBlocks() {
        leftBlock.transform.position = new Vector3(leftCenterX, blockY, leftBlock.transform.position.z);
        rightBlock.transform.position = new Vector3(rightCenterX, blockY, rightBlock.transform.position.z);
    }

    void setState(int newState) {
        state = newState;
        timer = 0;
    }

    public void setVisible(bool visible) {
        isVisible = visible;
    }

    /// <summary>
    /// Only interrupts a closing or closed crusher. It sends the blocks back and turns off the
    /// child BoxCollider2Ds for one second.
    /// </summary>
    public void safeOpen() {
        if (state == STATE_CRUSHED || state == STATE_CRUSHING) {
            setState(STATE_BACK);
            disableColliders();
            StartCoroutine(waitAndEnableColliders(1));
        }
    }

    void disableColliders() {
        setCollidersEnabled(false);
    }

    void enableColliders() {
        setCollidersEnabled(true);
    }

    void setCollidersEnabled(bool enabled) {
        // GetComponentsInChildren also returns colliders on this object itself and skips inactive
        // children.
        foreach (BoxCollider2D collider in GetComponentsInChildren<BoxCollider2D>()) {
            collider.enabled = enabled;
        }
    }

    private IEnumerator waitAndEnableColliders(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        enableColliders();
    }

    /// <summary>
    /// On each frame of the shake window, both blocks jump to a fresh random offset of up to
    /// shakeStrength in x and y around their hide positions.
    /// </summary>
    void shake() {
        leftBlock.transform.position = new Vector3(
            leftHideX + Random.Range(-shakeStrength, shakeStrength), 
            blockY + Random.Range(-shakeStrength, shakeStrength), 
            leftBlock.transform.position.z);
        rightBlock.transform.position = new Vector3(
            rightHideX + Random.Range(-shakeStrength, shakeStrength), 
            blockY + Random.Range(-shakeStrength, shakeStrength),
            rightBlock.transform.position.z);
    }

    public void explode() {
        setState(STATE_DESTROYED);

        // The debris particles take the current palette's foreground color.
        destroyedSpikesLeftParticleSystem.startColor = GameController.i.getCurrentPalette().foreground;
        destroyedSpikesRightParticleSystem.startColor = GameController.i.getCurrentPalette().foreground;

        destroyedLeft.SetActive(true);
        destroyedRight.SetActive(true);
        aliveLeft.SetActive(false);
        aliveRight.SetActive(false);

        StartCoroutine(waitAndDestroy());
    }

    private IEnumerator waitAndDestroy() {
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }

}
