/*
 * Drives the player square. A jump plays its animation with idle queued after it, and idle doubles
 * as the "may move" signal that canMove reads. Trigger contacts are routed by tag either to
 * pickups, which hand the object to the GameController, or to hazards. A hazard either wears down
 * the helmet or ends the run by hiding the cloud effect, exploding the square and recording a
 * death cause in GameStats. setTrail and wearShield spawn prefabs under container objects, while
 * the boost, magnet and cloud methods switch effects on and off at the caller's request.
 */
using UnityEngine;

public class SquareSprite : MonoBehaviour
{
    public GameObject boostAnimGameObject;

    public GameObject[] particlesGameObjects;
    public GameObject trailContainerGameObject;
    public GameObject helmetContainerGameObject;

    public SpriteRenderer spriteRenderer;

    public ParticleSystem magnetParticles;

    private GameController game;
    private Animation anim;
    private Rigidbody2D rigid;

    // Jump Pitch
    private float jumpPitch;

    public float maxJumpPitch;
    public float minJumpPitch;
    public float jumpPitchGain;
    public float jumpPitchResetTime;

    private float lastJumpTime;

    private TrailController trailController;
    private HelmetController helmetController;

    private BoxCollider2D boxCollider;

    public CloudEffect cloudEffect;

    public TrailController TrailController
    {
        get
        {
            return trailController;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The controller is found by object name, so the scene must hold an object named exactly
        // "GameController" that carries that component.
        game = GameObject.Find("GameController").GetComponent<GameController>();
        rigid = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animation>();
        // Queuing idle makes isIdle, and so canMove, true once any startup animation has finished.
        anim.PlayQueued ("idle");
    }

    // Update is called once per frame
    void Update ()
    {
        // Reset jump pitch
        if (lastJumpTime < game.getRunTimer () - jumpPitchResetTime)
        {
            // Pitch falls back to the minimum once no jump has happened for jumpPitchResetTime of
            // run time. With a reset time of 0.5 and the last jump at 10.0, the reset happens as
            // soon as the run timer passes 10.5.
            jumpPitch = minJumpPitch;
        }
    }

    public bool canMove()
    {
        // Moving is allowed only while idle plays, so a jump blocks further input until its clip
        // ends and the queued idle starts.
        return isIdle();
    }

    public void jumpRight()
    {
        playJumpSound();
        // Play replaces whatever animation is running, and the queued idle begins when the jump
        // clip ends.
        anim.Play("jump_right");
        anim.PlayQueued("idle");
        // trailController is assigned only by setTrail, so a trail must be set before the first
        // jump.
        trailController.onJump();
        
        // While zoom is enabled, each jump adds one to the MAKE_X_JUMPS_WHILE_POISONED mission.
        if (game.isZoomEnabled())
        {
            MissionManager.i.UpdateCurrentMissions(MissionType.MAKE_X_JUMPS_WHILE_POISONED, 1);
        }
    }

    public void jumpLeft()
    {
        playJumpSound();
        anim.Play("jump_left");
        anim.PlayQueued("idle");
        trailController.onJump ();
        
        if (game.isZoomEnabled())
        {
            MissionManager.i.UpdateCurrentMissions(MissionType.MAKE_X_JUMPS_WHILE_POISONED, 1);
        }
    }

    void playJumpSound()
    {
        // The jump time is stamped here so that Update measures the reset interval from the latest
        // jump.
        lastJumpTime = game.getRunTimer();

        // Each jump raises the pitch by jumpPitchGain, capped at maxJumpPitch. With min 1.0, gain
        // 0.1 and max 1.3, quick jumps after a reset play at 1.1, 1.2, 1.3, 1.3. Before Update
        // first resets it the field is 0, and the clamp lifts 0.1 up to the minimum.
        jumpPitch = Mathf.Clamp (jumpPitch + jumpPitchGain, minJumpPitch, maxJumpPitch);
        AudioManager.i.PlaySound ("character_jump", jumpPitch);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Any physical collision stops every animation, idle included, so canMove returns false
        // until idle is played again, for example by endBoost.
        anim.Stop();
    }

    void OnTriggerEnter2D (Collider2D collider)
    {
        // After game over only crusher, brick and border contacts are still dispatched; pickups
        // and all other hazards are ignored.
        if (GameController.i.isGameOver())
        {
            switch (collider.gameObject.tag)
            {
                case "crusher":
                    collideCrusherBlock(collider.gameObject);
                    break;
                case "brick":
                    collideBrick();
                    break;
                case "border":
                    collideBorder();
                    break;
            }
        }
        else
        {
            // Tags not listed fall through both switches and are ignored.
            switch (collider.gameObject.tag)
            {
                case "diamond":
                    collideDiamond(collider.gameObject);
                    break;
                case "eye":
                    collideEye(collider.gameObject);
                    break;
                case "spikes":
                    collideSpikes(collider.gameObject);
                    break;
                case "floater":
                    collideFloater(collider.gameObject);
                    break;
                case "dragon":
                    collideDragon(collider.gameObject);
                    break;
                case "bat":
                    collideBat(collider.gameObject);
                    break;
                case "crusher":
                    collideCrusherBlock(collider.gameObject);
                    break;
                case "brick":
                    collideBrick();
                    break;
                case "border":
                    collideBorder();
                    break;
                case "bomb_pickup":
                    collideBombPickup(collider.gameObject);
                    break;
                case "cannonball":
                    collideCannonball (collider.gameObject);
                    break;
                case "volcano":
                    collideVolcano (collider.gameObject);
                    break;
                case "hat_pickup":
                    collideHatPickup (collider.gameObject);
                    break;
            }
        }
    }

    void collideHatPickup(GameObject collider)
    {
        // Pickup handlers only play a sound and pass the object to the GameController, which
        // decides what becomes of it.
        AudioManager.i.PlayOneShot ("pickup_diamond");
        game.pickupHat (collider);
    }

    void collideDiamond(GameObject collider)
    {
        AudioManager.i.PlayOneShot ("pickup_diamond");
        game.pickupDiamondAndDestroy(collider);
    }

    void collideEye(GameObject collider)
    {
        AudioManager.i.PlayOneShot ("zoom_in");
        game.pickupEye(collider);
    }

    void collideSpikes (GameObject collider)
    {
        // Spikes, floaters, dragons and bats share one path. The generic constraint means each of
        // these components is a Spikes, which supplies explode.
        collideObstacle<Spikes>(collider, GameStats.DEATH_CAUSE_SPIKE);
    }

    void collideFloater (GameObject collider)
    {
        collideObstacle<Floater>(collider, GameStats.DEATH_CAUSE_FLOATER);
    }

    void collideDragon (GameObject collider)
    {
        collideObstacle<Dragon>(collider, GameStats.DEATH_CAUSE_DRAGON);
    }

    void collideBat (GameObject collider)
    {
        collideObstacle<Bat>(collider, GameStats.DEATH_CAUSE_BAT);
    }

    void collideCannonball(GameObject collider)
    {
        if (!game.isGameOver())
        {
            // Unlike the generic obstacles, a cannonball explodes whether or not the helmet
            // absorbs the hit.
            collider.GetComponentInParent<CannonBall>().explode();
            
            if (isWearingHelmet ())
            {
                destroyHelmet ();
            }
            else
            {
                endCloud();
                game.explodeSquare ();
                // Each fatal path hides the cloud first, then explodes the square, then stores the
                // cause in GameStats.
                GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_CANNON;
            }
        }
    }
    
    void collideVolcano(GameObject collider)
    {
        if (!game.isGameOver())
        {
            Volcano volcano = collider.GetComponentInParent<Volcano>();

            // The contact counts only when hit() returns true; otherwise it is ignored entirely,
            // and the helmet is not touched.
            if (volcano.hit())
            {
                if (isWearingHelmet ())
                {
                    destroyHelmet ();
                }
                else
                {
                    endCloud();
                    game.explodeSquare ();
                    GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_VOLCANO;
                }
            }
        }
    }
    
    void collideObstacle<T>(GameObject collider, string colliderName) where T : Spikes
    {
        if (!game.isGameOver())
        {
            if (isWearingHelmet ())
            {
                // Destroy helmet
                destroyHelmet ();
                // With a helmet the obstacle is blown up, the square survives and the helmet loses
                // one durability point.
                collider.GetComponentInParent<T>().explode();
            }
            else
            {
                endCloud();
                game.explodeSquare ();
                GameStats.i.runDeathCause = colliderName;
            }
        }
    }

    void collideCrusherBlock (GameObject collider)
    {
        if (!game.isGameOver())
        {
            // Destroy crusher
            if (isWearingHelmet ())
            {
                // With a helmet, the crusher is opened through safeOpen before the helmet hit is
                // counted.
                collider.GetComponentInParent<CrusherBlock>().safeOpen();
                destroyHelmet();
            }
            else
            {
                endCloud();
                game.explodeSquare ();
                GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_CRUSHER;
            }
        }
    }

    void collideBombPickup (GameObject collider)
    {
        AudioManager.i.PlayOneShot ("bomb_pickup");
        game.pickupBomb (collider);
    }

    void collideBrick ()
    {
        // Bricks never hurt the square. They only start every system in particlesGameObjects, and
        // each of those objects must carry a ParticleSystem.
        foreach (GameObject particlesGameObject in particlesGameObjects)
        {
            particlesGameObject.GetComponent<ParticleSystem>().Play();
        }
    }

    void collideBorder ()
    {
        // isKinematic doubles as a one-shot flag: the first border contact freezes the body and
        // ends the run, and later contacts are skipped. The helmet gives no protection here, and
        // the game-over state is not checked.
        if (!rigid.isKinematic)
        {
            rigid.isKinematic = true;
            endCloud();
            game.explodeSquare ();
            GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_FALL;
        }
    }

    public bool isWearingHelmet()
    {
        // The helmet counts as worn from wearShield until its durability reaches zero; hideShield
        // does not clear it.
        return helmetController != null;
    }

    public void destroyHelmet()
    {
        // Durability is a static field on SkillsModel. With durability 2, the first hit leaves the
        // helmet on at 1 and the second destroys it at 0.
        SkillsModel.shieldDurability--;
        game.onDestroyHelmet();
        helmetController.collideSound();
        
        if (SkillsModel.shieldDurability == 0)
        {
            helmetController.destruct();
            helmetController = null;
            // The achievement counts only helmets that are destroyed, while the mission update
            // below counts every hit.
            SocialManager.i.UpdateAchievements(AchievementEventType.HELMET_DESTROYED_X_TIMES, true, 1);
        }
        
        MissionManager.i.UpdateCurrentMissions(MissionType.HELMET_DESTROYED_X_TIMES, 1);
    }

    public void wearShield(GameObject shieldPrefab, ShieldVisualModel.ShieldData shieldData)
    {
        // A call made while a helmet exists is ignored, so the current helmet and its sprites
        // stay.
        if (!isWearingHelmet ())
        {
            GameObject helmetInstance = Instantiate (shieldPrefab, helmetContainerGameObject.transform.position, helmetContainerGameObject.transform.rotation);
            // Parenting to the container keeps the helmet moving with the square.
            helmetInstance.transform.parent = helmetContainerGameObject.transform;

            helmetController = helmetInstance.GetComponent<HelmetController>();
            helmetController.setSprites(shieldData.getSprite(), shieldData.getSpriteChunk1(), shieldData.getSpriteChunk2());
        }
    }

    public void hideShield ()
    {
        if (isWearingHelmet ())
        {
            // Hiding keeps helmetController, so the hidden helmet still absorbs hits.
            helmetController.hide ();
        }
    }

    public void fall ()
    {
        // Higher gravity and angular drag make the body drop quickly for the game-over fall.
        rigid.angularDrag = 1;
        rigid.gravityScale = 8;
        AudioManager.i.PlayOneShot ("fall_game_over");
    }

    public void playExplodeSound ()
    {
        AudioManager.i.PlayOneShot ("explode");
    }

    public void playMainCheckpointSound ()
    {
        AudioManager.i.PlayOneShot ("main_checkpoint");
    }

    public void playScoreSound()
    {
        AudioManager.i.PlayOneShot ("score");
    }

    public void playZoomOutSound ()
    {
        AudioManager.i.PlayOneShot ("zoom_out");
    }

    public void playBombSound()
    {
        AudioManager.i.PlayOneShot ("bomb_active");
    }

    public void playPickupSound()
    {
        AudioManager.i.PlayOneShot ("pickup_diamond");
    }

    public bool isIdle()
    {
        // The component is fetched lazily because this can be called before Start has run.
        if (anim == null)
        {
            anim = GetComponent<Animation>();
        }

        return anim.IsPlaying ("idle");
    }

    public void setSprite (Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    public void setTrail (GameObject trailPrefab)
    {
        if (trailController != null)
        {
            // The old trail is destroyed before the new one is spawned, so only one trail stays
            // under the container. The new trail uses identity rotation whatever the container's
            // rotation is.
            Destroy (trailController.gameObject);
        }

        GameObject trailInstance = Instantiate (trailPrefab, trailContainerGameObject.transform.position, Quaternion.identity);
        trailInstance.transform.parent = trailContainerGameObject.transform;

        trailController = trailInstance.GetComponent<TrailController>();
    }

    public void startBoost ()
    {
        // With the box collider off, the square gets no collisions or triggers from it until
        // endBoost turns it back on.
        boxCollider.enabled = false;
        trailController.startEmiting ();
        AudioManager.i.PlayOneShot ("boost_start");
        boostAnimGameObject.SetActive(true);
    }

    public void endBoost ()
    {
        boxCollider.enabled = true;
        trailController.endEmiting ();
        boostAnimGameObject.SetActive(false);
        // Playing idle again restores canMove after the boost; the boost sound is then stopped by
        // name.
        anim.Play ("idle");
        AudioManager.i.StopSound ("boost_start");
    }

    public void startMagnet ()
    {
        magnetParticles.Play ();
        AudioManager.i.PlayOneShot ("magnet");
        // Starting the magnet also tells the GameController to apply it, while endMagnet only
        // stops the particles.
        GameController.i.useMagnet ();
    }

    public void endMagnet ()
    {
        magnetParticles.Stop ();
    }

    public void endCloud()
    {
        // Every explodeSquare call in this class comes right after this one, so the cloud is
        // hidden whenever the square explodes.
        cloudEffect.hide();
    }

    public void playBornAnimation()
    {
        // Uses GetComponent directly, so it works even before Start has set anim.
        GetComponent<Animation>().Play ("born");
    }
}
