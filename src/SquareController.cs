/*
 * Moves the player's root transform and passes visuals and sounds to a SquareSprite child it
 * creates. Jumps translate 3 units sideways and 4 up, and a boost glides toward a target, calling
 * gameController.nextLine for every 4 units of travel. Update plays the explode sound once when
 * the sprite drops below the camera's bottom edge. reanimate returns to the position stored by
 * resetLastPosition and rebuilds sprite and trail.
 */
using UnityEngine;

public class SquareController : MonoBehaviour
{
    public GameController gameController;

    public CharactersModel charactersModel;
    public GameObject squareSpritePrefab;
    public TrailsModel trailsModel;
    public Lava lava;

    private SquareSprite squareSprite;
    private Vector3 lastPosition;

    public float boostSpeed = 30f;

    /// <summary>
    /// Non-null only during a boost; isBoosting reads it.
    /// </summary>
    private Vector3? boostTarget;
    private float boostLineProgress;
    private bool isExploded;

    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        updateBoost(Time.fixedDeltaTime);
    }

    void Update()
    {
        if (!isExploded && squareSprite != null) {
            // For an orthographic camera, its y minus orthographicSize is the view's bottom edge.
            if (Camera.main.transform.position.y - Camera.main.orthographicSize > squareSprite.transform.position.y)
            {
                playExplodeSound();
            }
        }
    }

    /// <summary>
    /// Id -2 leaves the current sprite as is, -1 picks a random character, and any other id is
    /// looked up; the old sprite is destroyed before the new one is spawned 0.1 units lower.
    /// </summary>
    public void setSquarePrefab(int id, bool playBornAnimation)
    {
        if (id == -2)
        {
            return;
        }

        if (squareSprite != null)
        {
            Destroy(squareSprite.gameObject);
        }

        if (id == -1)
        {
            id = charactersModel.getRandomItemId();
        }

        CharactersModel.CharacterData characterData = charactersModel.getItemById(id);

        Vector3 squareSpawnPosition = transform.position;
        squareSpawnPosition.y -= 0.1f;
        
        GameObject squareSpriteGameObject = Instantiate(squareSpritePrefab, squareSpawnPosition, squareSpritePrefab.transform.rotation);

        // Parenting makes the sprite follow jumps and boosts applied to this transform.
        squareSpriteGameObject.transform.parent = transform;
        squareSprite = squareSpriteGameObject.GetComponent<SquareSprite>();
        squareSprite.setSprite(characterData.getSprite());

        if (playBornAnimation)
        {
            squareSprite.playBornAnimation();
        }

        // The lava is retargeted to each new sprite object.
        lava.follow(squareSprite.gameObject);
    }

    /// <summary>
    /// Needs setSquarePrefab to have run, since squareSprite starts null.
    /// </summary>
    public void setTrailPrefab(GameObject trailPrefab)
    {
        squareSprite.setTrail(trailPrefab);
    }

    public bool canMove()
    {
        return squareSprite.canMove();
    }

    public void moveRight()
    {
        transform.Translate(new Vector3(3f, 4f, 0f));
        squareSprite.jumpRight();
    }

    public void moveLeft()
    {
        transform.Translate(new Vector3(-3f, 4f, 0f));
        squareSprite.jumpLeft();
    }

    public void fall()
    {
        squareSprite.fall();
    }

    public void playExplodeSound()
    {
        // Guards so the sound plays once per life; reanimate clears the flag.
        if (!isExploded)
        {
            isExploded = true;
            squareSprite.playExplodeSound();
        }
    }

    public void playZoomOutSound()
    {
        squareSprite.playZoomOutSound();
    }

    public void playScoreSound()
    {
        squareSprite.playScoreSound();
    }

    public void playBombSound()
    {
        squareSprite.playBombSound();
    }

    public void playMainCheckpointSound()
    {
        squareSprite.playMainCheckpointSound();
    }

    public void playPickupSound()
    {
        squareSprite.playPickupSound();
    }

    public bool isIdle()
    {
        return squareSprite.isIdle();
    }

    /// <summary>
    /// Rebuilds the current character without the born animation and clears isExploded, so falling
    /// below the camera can trigger again.
    /// </summary>
    public void reanimate()
    {
        transform.position = lastPosition;

        setSquarePrefab(charactersModel.getCurrentItem().getId(), false);
        setTrailPrefab(trailsModel.getCurrentItem().getPrefab());
        lava.resetPosition();

        isExploded = false;
    }

    public void resetLastPosition()
    {
        lastPosition = transform.position;
    }

    public Vector3 getLastPosition()
    {
        return lastPosition;
    }
    


    public void wearShield(GameObject shieldPrefab, ShieldVisualModel.ShieldData shieldData)
    {
        squareSprite.wearShield(shieldPrefab, shieldData);
    }
    
    public void hideShield()
    {
        squareSprite.hideShield();
    }

    /// <summary>
    /// Runs from FixedUpdate and pauses with the game. Step length counts toward the line total,
    /// e.g. speed 30 at 0.02 s moves 0.6 per step; after 7 steps progress 4.2 passes 3.9, nextLine
    /// fires and 0.2 carries over.
    /// </summary>
    public void updateBoost(float deltaTime)
    {
        if (boostTarget != null && !gameController.isGamePaused())
        {
            float moveStep = boostSpeed * deltaTime;
            boostLineProgress += moveStep;

            transform.position = Vector3.MoveTowards(transform.position, (Vector3) boostTarget, moveStep);

            if (boostLineProgress >= 4f - 0.1f)
            {
                boostLineProgress -= 4f;
                gameController.nextLine();
            }

            // MoveTowards lands exactly on the target once it is within one step, so exact
            // equality ends the boost.
            if (transform.position.Equals(boostTarget.Value))
            {
                gameController.endBoost();
            }
        }
    }

    public void startBoost(int lines, float xPos)
    {
        // Height is measured from the position recorded in Start, not the current one, so lines
        // count rows from the start.
        boostTarget = new Vector3(xPos, startPosition.y + lines * 4f, transform.position.z);
        boostLineProgress = 0;
        squareSprite.startBoost();
    }

    public void endBoost()
    {
        boostTarget = null;
        squareSprite.endBoost();
    }

    public bool isBoosting()
    {
        return boostTarget != null;
    }

    public bool isWearingShield()
    {
        return (squareSprite.isWearingHelmet());
    }

    public void startMagnet()
    {
        GameController.i.indicatorsController.ShowIndicator(IndicatorsController.IndicatorType.Magnet);
        squareSprite.startMagnet();
    }

    public void endMagnet()
    {
        GameController.i.indicatorsController.HideIndicator(IndicatorsController.IndicatorType.Magnet);
        squareSprite.endMagnet();
    }

    public void endCloud()
    {
        squareSprite.endCloud();
    }
}
