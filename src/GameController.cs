/*
 * Runs one endless upward run: it keeps a list of brick lines indexed by line number, with
 * linesAhead lines always generated beyond the current one, and moves a column index across them
 * as left and right moves arrive. Each move calls nextLine, which advances the line, switches
 * level and palette, appends the next line ahead, checks for a fall and awards score. generateLine
 * builds each new line's bricks, borders, at most one obstacle, markers and pickups. Update drives
 * input, palette fades, zoom time and run time only while neither game over nor pause is set. Game
 * over, continue, boost and bombs all change the shared currentLine, currentX, clearLinesCounter
 * and state flags, and a continue restores the last position saved by updateSafePosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour 
{
	[Header("Config")]
	public int linesAhead = 6;
	public bool deletePrefs = false;
	public bool devBuild = false;
	public int gameWithoutGameOverPopup = 3;

	/// <summary>
	/// Set in Awake by the first instance to wake; a later instance does not replace it.
	/// </summary>
	public static GameController i;

	[Space(10)]
	[Header("Controllers")]
	public GameMenuController menuController;
	public MainMenuController mainMenuController;
	public GameOverController gameOverController;
	public SquareController square;
	public BoostButton boostButton;
	public ShopController shopController;
	public DiamondsController diamondsController;
	public HelmetsCounter helmetsCounter;
	public IndicatorsController indicatorsController;

	[Header ("Models")]
	public ShieldModel shieldModel;
	public DiamondsModel diamondsModel;
	public ScoreModel scoreModel;
	public TimeModel timeModel;
	public SkillsModel skillsModel;
	public CharactersModel charactersModel;
	public ShieldVisualModel shieldVisualModel;
	public TrailsModel trailsModel;
	public SoundModel soundModel;
	/// <summary>
	/// One LineConfig per generated line, in order, so the list index equals the line number;
	/// generateLine's y and every lines[...] lookup rely on that.
	/// </summary>
	private List<LineConfig> lines = new List<LineConfig>();

	private int currentLine = -1;
	/// <summary>
	/// Counts lines since the last palette change; -1 so the first nextLine makes it 0.
	/// </summary>
	private int currentColorLine = -1;
	private int currentX = 1;
	/// <summary>
	/// lastX, lastLineNumber and lastColorLine hold the last position updateSafePosition judged
	/// safe; waitAndContinueGame restores them.
	/// </summary>
	private int lastX = 1;

	private bool muteInGameSound = true;

	[Header("Prefabs")]
	public GameObject diamondPrefab;
	public GameObject bombPrefab;
	public GameObject bombExplosionPrefab;
	public GameObject zoomPrefab;
	public GameObject magnetPrefab;
	public GameObject diamondRushPrefab;
	public GameObject hatPickup;
	public GameObject scoreMark;
	public GameObject highscoreLine;
	public GameObject timeCheckpointLinePrefab;
	public GameObject timeMainCheckpointLinePrefab;
	public GameObject spikesPrefab;
	public GameObject movingSpikesPrefab;
	public GameObject explosionParticlesPrefab;
	public GameObject diamondFloatingTextPrefab;
	public GameObject helmetPrefab;

	[Header("Anchors")]
	public GameObject squareGameObject;
	public Camera cameraGameObject;
	public GameObject controllers;
	public GameObject instructionsGameObject;
	public GameObject tapInstructionsGameObject;
	public GameObject swipeInstructionsGameObject;
	public FlashBang flashBang;
	public ParticleSystem speedParticles;
	public ParticleSystem confettiParticles;
    public GameObject quickBuyGameObject;
    public GameObject selectControlMethod;

	[Header("Materials")]
	public Material foregroundMaterial;
	public Material maskedForegroundMaterial;
	public Material foregroundShadowMaterial;
	public Material foregroundAccentMaterial;
	public Material foregroundDetailsMaterial;
	public Material backgroundMaterial;
	public Material backgroundObjectsMaterial1;
	public Material backgroundObjectsMaterial2;
	public Material backgroundObjectsMaterial3;
	public Sprite[] diamondSprites;
	public BrickSet[] brickSets;
	public ColorSet[] colorSets;
	public BorderSet[] borderSets;
	public LevelConfig[] levels;

	private CameraController cameraController;

	private int lastColorLine = 0;
	private int lastLineNumber = -1;
	/// <summary>
	/// Seconds since the zoom pickup was taken, compared with the zoom duration in updateZoom.
	/// </summary>
	private float cameraFollowTimer;

	/// <summary>
	/// Line of the last zoom pickup placed; getRandomPickup gives zoom zero probability until
	/// ZOOM_MINIMUM_DISTANCE lines have passed.
	/// </summary>
	private float lastZoomLine;

	private bool pauseGameState;
	private bool gameOverState;
	private bool gameStarted;

	private float runTimer;

	private bool isExitDialogShown;

	/// <summary>
	/// Read by rollFloaterChance, which runs first for each line, to refuse a floater on a narrow
	/// line right after a narrow line that got one; each obstacle roll rewrites it.
	/// </summary>
	private bool lastLineNarrow;

	[HideInInspector]
	public bool isFirstGame;
	/// <summary>
	/// Number of started games after which the control-method prompt appears once; startGame
	/// compares it with a counter stored in Prefs.
	/// </summary>
	public int gamesTillAskForControlMethod;

	/// <summary>
	/// addNewLine compares this with absolute line numbers; startBoost stores the boost distance
	/// here, and the line generated with that number gets bricks matched to destinationPositionX.
	/// </summary>
	private int boostToLine;

	private LevelConfig currentLevel;
	ColorPalette lastColorPalette;
	ColorPalette targetColorPalette;

	private int currentLevelIndex;

	private int currentPaletteIndex;

	ColorPalette currentPalette;

	/// <summary>
	/// Lines still to be generated free of spikes, moving spikes and obstacles; useBomb sets it and
	/// addNewLine lowers it after each line actually added.
	/// </summary>
	int clearLinesCounter;

	/// <summary>
	/// Per-run counters fed to missions in handleEndGameAchievements; Start resets them, and
	/// restartGame reloads the scene, which runs Start again.
	/// </summary>
	int useBombCountInSingleGame;
	int useMagnetInSingleGame;
	int collectDiamondUsingMagnet;

	public UnityEngine.UI.Image cloudSaveIcon;

	[Header("External Links")]
	public string iosStoreLink;
	public string iosStoreUrl;
	public string androidStoreLink;
	public string androidStoreUrl;

	public BackViewBehaviour currentBackView;
    public Popup currentPopup;

	void Start()
	{		
		Application.targetFrameRate = 60;
		cameraController = cameraGameObject.GetComponent<CameraController>();
		
		cameraController.ZoomEnabled = false;
        helmetsCounter.hideAllHudElements();
        
		startLevel(getLineLevelNumber(0));

		// Last and target palettes start equal, so the fade updateCurrentPalete runs while
		// colorTimer climbs from its initial 1 to 1.5 shows no change.
		lastColorPalette = targetColorPalette = colorSets[currentLevel.colorSetIndex].colors[currentPaletteIndex];
	
		// A clone, because updateCurrentPalete writes into currentPalette every frame and would
		// otherwise change the palette stored in colorSets.
		currentPalette = lastColorPalette.Clone();
		updateMaterialsColors();

		// First launch ever: clears the flag, records the launch time in ticks and sets the mode
		// to Normal before the isUndefinedGame check below.
		if (Prefs.loadFirstRun() == 1)
		{
			Prefs.saveFirstRun(0);
			isFirstGame = true;
			Prefs.saveFirstGameLaunchTime(System.DateTime.Now.Ticks);
			GameModel.gameMode = GameModel.GameMode.Normal;
		}

		charactersModel.initSelectedItem();
		shieldVisualModel.initSelectedItem();

		if (GameModel.isUndefinedGame())
		{
            AudioManager.i.PlayMusicWithDelay(GameModel.GameMode.Undefined, 0.1f);

            diamondsController.hideScoreCounter();

			menuController.showMainMenu();	

			Prefs.saveVisitedMainMenu(true);
		}
		else
		{
			// Reached with a mode already in GameModel, such as the one restartGame sets before
			// reloading the scene; the camera jumps to the square and the menu object is switched
			// off.
			fastForwardMenu();
            menuController.startGame(GameModel.gameMode);
		}

		useBombCountInSingleGame = 0;
		useMagnetInSingleGame = 0;
		collectDiamondUsingMagnet = 0;

		SocialManager.i.SaveToCloud(GameProgressManager.SAVE_NAME, false);
	}

	void fastForwardMenu()
	{
		// Places the camera 5 units above the square, keeping the camera's own z.
		Vector3 squarePos = squareGameObject.transform.position + Vector3.up * 5;
		cameraGameObject.transform.position = new Vector3(squarePos.x, squarePos.y, cameraGameObject.transform.position.z);

        menuController.gameObject.SetActive(false);
	}

	private void startLevel(int levelIndex)
	{
		// An index past the last level falls back to level 0.
		if (levelIndex >= levels.Length) { levelIndex = 0; }
		
		this.currentLevelIndex = levelIndex;

		currentLevel = levels[levelIndex];
		cameraController.setAutoRoatate(currentLevel.cameraRotationMin, currentLevel.cameraRotationMax, currentLevel.cameraRotationSpeed);
	}

	/// <summary>
	/// Records a fall as the death cause before gameOver, and requests a screenshot with a 0.02
	/// delay before the square's fall starts.
	/// </summary>
	public void fall()
	{
		GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_FALL;

		gameOver();
		Screenshot.i.capture(0.02f);

		square.fall();
	}

	/// <summary>
	/// Saves currentLine, currentX and currentColorLine as the restore point for a continue, only
	/// when the square stands on a normal or moving spike brick, and resets the square's own last
	/// position. Called after every move and when a boost ends.
	/// </summary>
	public void updateSafePosition()
	{
		if (isHarmlessBrick(currentLine, currentX))
		{
			square.resetLastPosition();

			lastX = currentX;
			lastLineNumber = currentLine;
			lastColorLine = currentColorLine;
		}
	}

	/// <summary>
	/// True for any code other than BRICK_NONE, spikes included; an index outside the line gives
	/// false instead of throwing.
	/// </summary>
	private bool isBrick(int lineIndex, int brickIndex)
	{
		int[] bricks = lines[lineIndex].bricks;

		if (brickIndex >= 0 && brickIndex < bricks.Length && bricks[brickIndex] != GameModel.BRICK_NONE)
			return true;

		return false;
	}

	/// <summary>
	/// Only BRICK_NORMAL and BRICK_MOVING_SPIKE count; BRICK_SPIKE and empty slots do not.
	/// </summary>
	public bool isHarmlessBrick(int lineIndex, int brickIndex)
	{
		int[] bricks = lines[lineIndex].bricks;

		if (brickIndex >= 0 && brickIndex < bricks.Length && (bricks[brickIndex] == GameModel.BRICK_NORMAL || bricks[brickIndex] == GameModel.BRICK_MOVING_SPIKE))
			return true;
			
		return false;
	}

    private void Update()
    {
        // paymentSuccess only sets this flag; its effects run here on the next frame.
        if(GameModel.queuedPaymentSuccess)
        {
            GameModel.queuedPaymentSuccess = false;
            showPaymentSuccess();
        }

		// Escape goes to the first that applies: an open popup, the pause screen during play, the
		// current back view, and last a native exit dialog. isExitDialogShown stops a second
		// dialog until the first one answers.
		if(Input.GetKeyUp(KeyCode.Escape) && !isExitDialogShown)
		{
            if(currentPopup != null)
            {
                currentPopup.onBackButtonHandler();

            }
            else if(InputController.i.isInputReceiver && !isGamePaused())
			{
				gameOverController.showPause();
			}
			else if(currentBackView != null)
			{
				currentBackView.onBackButtonHandler();
			}
			else
			{
				isExitDialogShown = true;
				MobileNativeDialog dialog = new MobileNativeDialog("Exit Game", "Do you want to exit the game?");
				dialog.OnComplete += onExitGameDialogComplete;
			}
		}

        // Nothing below runs during pause or game over, so input, palette fades, zoom time and run
        // time all freeze.
        if(isGameOver() || isGamePaused())
			return;

		InputController.i.handleInput(); //updates input

		updateCurrentPalete();
		updateZoom();
		updateRunTimer();
    }

	/// <summary>
	/// Either answer clears isExitDialogShown; only YES quits.
	/// </summary>
	private void onExitGameDialogComplete(MNDialogResult result)
	{
		//parsing result
		switch(result) {
			case MNDialogResult.YES:
				Application.Quit();
				break;
			case MNDialogResult.NO:
				break;
		}

		isExitDialogShown = false;
	}

	/// <summary>
	/// Zoom time only grows while playing. Example with a zoom duration of 10 and
	/// START_BLINK_ANIMATION_TIME of 3: from 7 seconds the indicator's hide animation is started on
	/// every frame, and at 10 zoom turns off and square.endCloud runs.
	/// </summary>
	private void updateZoom()
	{
		if (cameraController.ZoomEnabled && isPlaying())
		{
			cameraFollowTimer += Time.deltaTime;

			if (skillsModel.getZoomDuration() - cameraFollowTimer < IndicatorsController.START_BLINK_ANIMATION_TIME)
			{
				indicatorsController.StartHideAnimation(IndicatorsController.IndicatorType.Zoom);
			}

			if (cameraFollowTimer >= skillsModel.getZoomDuration())
			{
				cameraController.ZoomEnabled = false;
				square.endCloud();

				indicatorsController.HideIndicator(IndicatorsController.IndicatorType.Zoom);
			}
		}
	}

	/// <summary>
	/// Run time only grows while playing, so the time before the first move and all pauses are not
	/// counted; in time attack the score counter shows it.
	/// </summary>
	private void updateRunTimer()
	{
		if (isPlaying())
		{
			runTimer += Time.deltaTime;

			if (GameModel.gameMode == GameModel.GameMode.TimeAttack)
			{
				diamondsController.scoreCounter.text = GameModel.formatTimer(getRunTimer());
			}
		}
	}

	public float getRunTimer()
	{
		return runTimer;
	}

	public string getRunTimerText()
	{
		return GameModel.formatTimer(getRunTimer());
	}

	/// <summary>
	/// Seconds into the current palette fade; nextLineColors sets it to 0 to start a new 1.5 second
	/// fade.
	/// </summary>
	float colorTimer = 1;

	/// <summary>
	/// Blends from lastColorPalette to targetColorPalette over 1.5 seconds. Example: 0.75 s in
	/// gives t 0.5, halfway; the last frame can push t past 1, which Color32.Lerp clamps.
	/// lastColorPalette is the previous target, so a change landing mid-fade starts from that
	/// target rather than the colour on screen.
	/// </summary>
	private void updateCurrentPalete()
	{
		float colorTransitionTime = 1.5f;

		if (colorTimer < colorTransitionTime)
		{
			colorTimer += Time.deltaTime;

			float transitionValue = colorTimer / colorTransitionTime;

			currentPalette.foreground = Color32.Lerp(lastColorPalette.foreground, targetColorPalette.foreground, transitionValue); 
			currentPalette.foregroundShadow = Color32.Lerp(lastColorPalette.foregroundShadow, targetColorPalette.foregroundShadow, transitionValue); 
			currentPalette.background = Color32.Lerp(lastColorPalette.background, targetColorPalette.background, transitionValue); 
			currentPalette.backgroundObjects = Color32.Lerp(lastColorPalette.backgroundObjects, targetColorPalette.backgroundObjects, transitionValue); 
			currentPalette.foregroundAccent = Color32.Lerp(lastColorPalette.foregroundAccent, targetColorPalette.foregroundAccent, transitionValue);
			currentPalette.foregroundDetails = Color32.Lerp(lastColorPalette.foregroundDetails, targetColorPalette.foregroundDetails, transitionValue); 

			updateMaterialsColors();
		}
	}

	/// <summary>
	/// Writes currentPalette into the shared materials. The three background object materials step
	/// from backgroundObjects toward background: the second by 0.33 of the per-channel gap and the
	/// third by 0.66. Example: background red 200 and objects red 50 give gap 150, so reds 50, 99
	/// and 149, as the byte cast drops fractions.
	/// </summary>
	void updateMaterialsColors()
	{
		foregroundMaterial.color = currentPalette.foreground;
		backgroundMaterial.color = currentPalette.background;

		maskedForegroundMaterial.color = currentPalette.foreground;
		foregroundShadowMaterial.color = currentPalette.foregroundShadow;
		foregroundAccentMaterial.color = currentPalette.foregroundAccent;
		foregroundDetailsMaterial.color = currentPalette.foregroundDetails;
			
		int bgGap1 = currentPalette.background.r - currentPalette.backgroundObjects.r;
		int bgGap2 = currentPalette.background.g - currentPalette.backgroundObjects.g;
		int bgGap3 = currentPalette.background.b - currentPalette.backgroundObjects.b;

		backgroundObjectsMaterial1.color = currentPalette.backgroundObjects;
		backgroundObjectsMaterial2.color = new Color32((byte) (currentPalette.backgroundObjects.r + bgGap1 * 0.33f), (byte) (currentPalette.backgroundObjects.g + bgGap2 * 0.33f), (byte) (currentPalette.backgroundObjects.b + bgGap3 * 0.33f), currentPalette.backgroundObjects.a);
		backgroundObjectsMaterial3.color = new Color32((byte) (currentPalette.backgroundObjects.r + bgGap1 * 0.66f), (byte) (currentPalette.backgroundObjects.g + bgGap2 * 0.66f), (byte) (currentPalette.backgroundObjects.b + bgGap3 * 0.66f), currentPalette.backgroundObjects.a);
	}

	/// <summary>
	/// Acts only while input is accepted. If the square is still moving, the command is buffered,
	/// but only once the game has started and the buffer has room; otherwise it is dropped.
	/// </summary>
	public void moveLeft()
	{
		if (InputController.i.isInputReceiver)
		{
			if (square.canMove())
			{
				square.moveLeft();

				// Even lines have bricks at x −6, 0, 6, 12 and odd lines at −9, −3, 3, 9, so a
				// left move from an odd line lowers the index and from an even line keeps it.
				// Example: odd index 2 at x 3 moves left to x 0, even index 1.
				if((currentLine + 1) % 2 == 0)
				{
					currentX--;
				}

				// currentX must already point at the new slot, because nextLine's fall check reads
				// it for the new line.
				nextLine();
				updateSafePosition();
			}
			else
			{
				if (!InputController.i.isBufferFull() && gameStarted)
					InputController.i.addToBuffer((int) ControlCommand.Type.Left);
			}
		}
	}

	public void moveRight()
	{
		if (InputController.i.isInputReceiver)
		{
			if (square.canMove())
			{
				square.moveRight();

				// A right move from an even line raises the index; from an odd one it keeps it.
				// Example: even index 1 at x 0 moves right to x 3, odd index 2.
				if((currentLine + 1) % 2 != 0)
				{
					currentX++;
				}

				nextLine();
				updateSafePosition();
			}
			else
			{
				if (!InputController.i.isBufferFull() && gameStarted)
					InputController.i.addToBuffer((int) ControlCommand.Type.Right);
			}
		}
	}

	/// <summary>
	/// Advances one line and runs the per-line rules in a set order: level, palette, generating the
	/// line ahead, fall check, then score, sounds and achievements only if the run did not end on
	/// this line.
	/// </summary>
	public void nextLine()
	{
		// Skipped on the first call from startGame (currentLine -1), so gameStarted only becomes
		// true on the player's first move.
		if (currentLine > -1)
		{
			onFirstLine();
		}

		currentLine++;

		// The boost button hides once the run reaches the line stored in its availableLine.
		if (boostButton.availableLine == currentLine)
		{
			boostButton.hide();
		}

		int lineLevelNumber = getLineLevelNumber(currentLine);
		// Only a level index higher than the current one counts as a new level.
		bool isNewLevel = lineLevelNumber > currentLevelIndex;

		if (isNewLevel)
		{
			startLevel(lineLevelNumber);
		}

		nextLineColors(isNewLevel);

		if (currentLine > 0)
		{
			addNewLine (currentLine + linesAhead);
		}

		// Reads lines[currentLine], which exists because each line was generated linesAhead lines
		// earlier.
		checkGameOver();

		if (!isGameOver())
		{
			if (isScoreLine(currentLine))
			{
				increaseScore();
			}

			if (isCheckpointLine(currentLine))
			{
				square.playScoreSound();
			}

			if (isMainCheckpointLine(currentLine))
			{
				square.playMainCheckpointSound();
			}

			if (currentLine > 0)
			{
				Achievements.i.handleEvent(new NewLineEvent(currentLine, getRunTimer()));
			}
		}
	}

	/// <summary>
	/// Switches the menu object off on the first real move; later calls do nothing.
	/// </summary>
	private void onFirstLine()
	{
		if (!gameStarted)
		{
			menuController.gameObject.SetActive(false);
			gameStarted = true;
		}
	}

	/// <summary>
	/// Example with colorChangeFrequency 10: the counter runs 0 to 9, on the tenth line it resets
	/// and the next palette of the level's colour set becomes the target, wrapping to index 0 after
	/// the last. A new level goes straight to its first palette.
	/// </summary>
	private void nextLineColors(bool isNewLevel)
	{
		currentColorLine++;

		if (isNewLevel || currentColorLine >= currentLevel.colorChangeFrequency)
		{
			currentColorLine = 0;

			lastColorPalette = targetColorPalette;

			if (isNewLevel)
			{
				currentPaletteIndex = 0;
			}
			else
			{
				currentPaletteIndex++;
			}

			if (currentPaletteIndex > colorSets[currentLevel.colorSetIndex].colors.Length - 1)
			{
				currentPaletteIndex = 0;
			}

			targetColorPalette = colorSets[currentLevel.colorSetIndex].colors[currentPaletteIndex];

			colorTimer = 0;
		}
	}

	/// <summary>
	/// Appends only when lineNumber is exactly the next index, so a repeated or out-of-order
	/// request does nothing; clearLinesCounter drops by one only for a line actually added.
	/// </summary>
	private void addNewLine(int lineNumber)
	{
		if (lines.Count == lineNumber)
		{
			LineConfig newLine;

			// Boost landing line: a normal brick where destinationPositionX falls. Each range
			// holds that index's x on both an even line (−6, 0, 6, 12) and an odd one (−9, −3, 3,
			// 9); example: 0 puts a brick only at index 1.
			if (boostToLine == lineNumber)
			{
				newLine = generateLine(lineNumber, new int[] {
					destinationPositionX <= -6 ? GameModel.BRICK_NORMAL : GameModel.BRICK_NONE,
					destinationPositionX <= 0 && destinationPositionX >= -3 ? GameModel.BRICK_NORMAL : GameModel.BRICK_NONE,
					destinationPositionX >= 3 && destinationPositionX <= 6 ? GameModel.BRICK_NORMAL : GameModel.BRICK_NONE,
					destinationPositionX >= 9 ? GameModel.BRICK_NORMAL : GameModel.BRICK_NONE
				});

			}
			else
			{
				newLine = generateLine(lineNumber, null);
			}

			lines.Add(newLine);
			
			if (clearLinesCounter > 0)
				clearLinesCounter--;
		}
	}

	/// <summary>
	/// One point per line; the score sound plays every LINES_PER_SCORE lines unless boosting.
	/// </summary>
	private void increaseScore()
	{
		scoreModel.addScore(1);
		diamondsController.scoreCounter.text = scoreModel.getScore().ToString();
		
		if (!square.isBoosting() && currentLine % GameModel.LINES_PER_SCORE == 0)
		{
			square.playScoreSound();
		}
	}

	bool isCheckpointLine(int lineNumber) 
	{
		return lineNumber > 0 && GameModel.isTimeAttackGame() && lineNumber % GameModel.LINES_PER_CHECKPOINT == 0;
	}

	bool isScoreLine(int lineNumber) 
	{
		return lineNumber > 0 && (GameModel.isNormalGame() || GameModel.isHardGame());
	}

	/// <summary>
	/// True for lines listed in TimeCheckpoint.mainCheckpointLines, in time attack only.
	/// </summary>
	bool isMainCheckpointLine(int lineNumber)
	{
		return GameModel.isTimeAttackGame() && System.Array.Exists(TimeCheckpoint.mainCheckpointLines, element => element == lineNumber);
	}

	/// <summary>
	/// No fall is checked during a boost. Otherwise a currentX outside the line or on an empty slot
	/// ends the run; spike slots are not empty and do not end it here.
	/// </summary>
	private void checkGameOver()
	{
		if (!square.isBoosting())
		{
			int[] brickLine = lines[currentLine].bricks;

			if (currentX < 0 || currentX >= brickLine.Length || brickLine[currentX] == GameModel.BRICK_NONE)
			{
				fall();
			}
		}
	}

	private bool lineHasNormalBrick(int[] line)
	{
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == GameModel.BRICK_NORMAL)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Retries Random.Range until it hits a BRICK_NORMAL slot; returns -1 when the line has none,
	/// and that check keeps the loop from running forever. lineNumber is not read.
	/// </summary>
	private int getNormalBrickPosition(int[] line, int lineNumber)
	{
		int position = -1;

		if (lineHasNormalBrick(line))
		{
			do 
			{
				position = Random.Range(0, GameModel.BRICKS_PER_LINE);
			} while (line[position] != GameModel.BRICK_NORMAL);
		}

		return position;
	}

	/// <summary>
	/// Indexes of normal bricks only, in ascending order.
	/// </summary>
	private int[] getNormalBrickPositions(int[] line)
	{
		List<int> result = new List<int>();
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == GameModel.BRICK_NORMAL)
			{
				result.Add(i);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// Indexes of every non-empty slot, spikes included; used as pickup candidates during a diamond
	/// rush.
	/// </summary>
	private int[] getBrickPositions(int[] line)
	{
		List<int> result = new List<int>();
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] != GameModel.BRICK_NONE)
			{
				result.Add(i);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// Odd lines sit 3 units left of even ones, so each brick lies between the two bricks on the
	/// line below.
	/// </summary>
	float getLineStartX(int lineNumber)
	{
		return (lineNumber % 2 == 0) ? -6 : -9;
	}

	/// <summary>
	/// Draws one value from 0 to 1 and walks cumulative probabilities in the order diamond, zoom,
	/// bomb, magnet, diamond rush, hat; the first type whose running total passes the value wins,
	/// and a type with probability 0 is never picked. Example: diamond 0.2, zoom 0.1, rest 0: value
	/// 0.25 gives zoom, 0.5 gives none.
	/// </summary>
	private Pickups getRandomPickup(int lineNumber)
	{
		int lineLevelNumber = getLineLevelNumber(lineNumber);

		float diamondProb = skillsModel.getDiamondProbability();
		// Zoom is blocked until ZOOM_MINIMUM_DISTANCE lines after the last zoom placed; bombs only
		// appear in Normal and Hard.
		float zoomProb = (lineNumber - lastZoomLine) >= GameModel.ZOOM_MINIMUM_DISTANCE ? levels[lineLevelNumber].zoomProbability : 0;
		float bombProb = (GameModel.isNormalGame() || GameModel.isHardGame()) ? skillsModel.getBombProbability() : 0;
		float magnetProb = skillsModel.getMagnetProbability();
		float diamondRushProb = skillsModel.getDiamondRushProbability();
		float helmetProb = skillsModel.getHelmetProbability();
		
		Pickups[] types = { Pickups.diamond, Pickups.zoom, Pickups.bomb, Pickups.magnet, Pickups.diamondRush, Pickups.hat};
		float[] probs = { diamondProb, zoomProb, bombProb, magnetProb, diamondRushProb, helmetProb};

		float currentValue = 0;
		float value = Random.value;

		for (int i = 0; i < probs.Length; i++)
		{
			currentValue += probs[i];

			if (probs[i] > 0 && currentValue > value)
				return types[i];
		}

		return Pickups.none; 
	}

	/// <summary>
	/// Used where only diamonds may appear: one roll against the diamond probability.
	/// </summary>
	private Pickups getRandomDiamondPickup()
	{
		if (Random.value <= skillsModel.getDiamondProbability())
		{
			return Pickups.diamond;
		}
		else
		{
			return Pickups.none;
		}
	}

	/// <summary>
	/// Boosting places nothing; an active diamond rush forces a diamond; otherwise a roll decides.
	/// The type is returned so callers record it in the line's pickups.
	/// </summary>
	private Pickups tryGeneratePickup(int lineNumber, int brickPosition, bool onlyDiamonds)
	{
		Pickups type;

		if (square.isBoosting())
		{
			type = Pickups.none;
		}
		else if (DiamondRushModel.i.isEffectActive())
		{
			type = Pickups.diamond;
		}
		else 
		{
			if (onlyDiamonds)
			{
				type = getRandomDiamondPickup();
			}
			else
			{
				type = getRandomPickup(lineNumber);
			}
		}
		
		GameObject prefab = getPickupPrefab(type, lineNumber);

		if (prefab != null)
		{
			generatePickup(prefab, brickPosition, lineNumber);
		}

		return type;
	}

	/// <summary>
	/// Maps a type to its prefab, null for none, with two side effects: a diamond sets the prefab's
	/// sprite for the line's level value before generatePickup clones it, and a zoom records
	/// lastZoomLine.
	/// </summary>
	private GameObject getPickupPrefab(Pickups type, int lineNumber)
	{
		GameObject prefab = null;

		switch (type)
		{
			case Pickups.diamond:
				prefab = diamondPrefab;

				int diamondValue = levels[getLineLevelNumber(lineNumber)].diamondValue;
				prefab.GetComponentInChildren<SpriteRenderer>().sprite = getDiamondSprite(diamondValue);

				break;
			case Pickups.zoom:
				lastZoomLine = lineNumber;
				prefab = zoomPrefab; 
				break;
			case Pickups.bomb:
				prefab = bombPrefab;
				break;
			case Pickups.magnet:
				prefab = magnetPrefab;
				break;
			case Pickups.diamondRush:
				prefab = diamondRushPrefab;
				break;
			case Pickups.hat:
				prefab = hatPickup;
				break;
		}

		return prefab;
	}

	/// <summary>
	/// A diamondValue of 1 uses the first sprite, so values run from 1 to the number of sprites.
	/// </summary>
	private Sprite getDiamondSprite(int diamondValue)
	{
		return diamondSprites[diamondValue - 1];
	}

	/// <summary>
	/// Placed at the brick's centre with the prefab's own z and parented to this object.
	/// </summary>
	private void generatePickup(GameObject prefab, int brickPosition, int lineNumber)
	{
		Vector3 position = getBrickVector(lineNumber, brickPosition, prefab.transform.position.z);

		GameObject pickup = Instantiate(prefab, position, Quaternion.identity);
		pickup.transform.parent = this.gameObject.transform;
	}

	private Vector3 getBrickVector(int lineNumber, int brickPosition, float z)
	{
		return new Vector3(getBrickX(lineNumber, brickPosition), getBrickY(lineNumber), z);
	}

	private float getBrickX(int lineNumber, int brickPosition)
	{
		return getLineStartX(lineNumber) + (brickPosition * 6);
	}

	private float getBrickY(int lineNumber)
	{
		return lineNumber * 4;
	}
		
	public ColorPalette getCurrentPalette()
	{
		return currentPalette;
	}

	private void generateStartLines()
	{
		// Block 0
		LineConfig line1 = new LineConfig();
		line1.bricks = new int[] { GameModel.BRICK_NONE, GameModel.BRICK_NORMAL, GameModel.BRICK_NONE, GameModel.BRICK_NONE };
		lines.Add(line1);
		
		lines.Add(generateLine(1, new int[] { GameModel.BRICK_NONE, GameModel.BRICK_NORMAL, GameModel.BRICK_NORMAL, GameModel.BRICK_NONE }));
		lines.Add(generateLine(2, null));
		lines.Add(generateLine(3, null));
		lines.Add(generateLine(4, null));
		lines.Add(generateLine(5, null));
		lines.Add(generateLine(6, null));
	}

	/// <summary>
	/// Builds one line's scene objects and returns its record. Bricks come from buildLine unless
	/// given; each solid slot gets a random brick from the level's set, with spike prefabs on spike
	/// slots. Then come two borders, at most one obstacle, score, highscore and checkpoint markers,
	/// and last the pickups.
	/// </summary>
	private LineConfig generateLine(int lineNumber, int[] line)
	{
		// Equals lineNumber * 4, because callers only generate the line whose number is
		// lines.Count.
		int y = lines.Count * 4;
		int lineLevelNumber = getLineLevelNumber(lineNumber);
		LevelConfig levelConfig = levels[lineLevelNumber];
	
		if (line == null)
		{
			line = buildLine(lineNumber, lineLevelNumber);
		}

		bool isEvenLine = (lineNumber % 2) == 0;
		float lineStartX = isEvenLine ? -6 : -9;

		// Start and end track the leftmost and rightmost solid slot; they begin crossed so the
		// first solid slot sets both.
		int narrowestPassageStart = GameModel.BRICKS_PER_LINE - 1;
		int narrowestPassageEnd = 0;

		for (int w = 0; w < GameModel.BRICKS_PER_LINE; w++)
		{
			if (line[w] == GameModel.BRICK_NORMAL || line[w] == GameModel.BRICK_SPIKE || line[w] == GameModel.BRICK_MOVING_SPIKE)
			{
				if (narrowestPassageStart > w)
				{
					narrowestPassageStart = w;
				}
				narrowestPassageEnd = w;

				GameObject block = brickSets[levelConfig.brickSetIndex].bricks[Random.Range(0, brickSets[levelConfig.brickSetIndex].bricks.Length)];
				GameObject blockRef = Instantiate(block, new Vector3 (lineStartX + (w * 6) , y, block.transform.position.z), Quaternion.identity);
				blockRef.transform.parent = this.gameObject.transform;
			}

			if (line[w] == GameModel.BRICK_SPIKE)
			{
				GameObject blockRef = Instantiate(spikesPrefab, new Vector3 (lineStartX + (w * 6) , y, spikesPrefab.transform.position.z), Quaternion.identity);
				blockRef.transform.parent = this.gameObject.transform;
			}

			if (line[w] == GameModel.BRICK_MOVING_SPIKE)
			{
				GameObject blockRef = Instantiate(movingSpikesPrefab, new Vector3 (lineStartX + (w * 6) , y, movingSpikesPrefab.transform.position.z), Quaternion.identity);
				// Each moving spike is told the number of the line it belongs to.
				blockRef.GetComponent<MovingSpikes>().setLineNumber(lineNumber);
				blockRef.transform.parent = this.gameObject.transform;
			}
		}

		GameObject leftBorderPrefab = borderSets[levelConfig.borderSetIndex].borders[Random.Range(0, borderSets[levelConfig.borderSetIndex].borders.Length)];
		GameObject rightBorderPrefab = borderSets[levelConfig.borderSetIndex].borders[Random.Range(0, borderSets[levelConfig.borderSetIndex].borders.Length)];

		// The left border sits 20 units left of the first brick and
		// no lower than -23.6. The other sits 20 units right of the last brick and no higher than
		// 24.2. Example: even line, first brick 1 gives -6 - 20 + 6 = -20.
		float borderLeftPositionX = Mathf.Max(-23.6f, lineStartX - 20f + (narrowestPassageStart * 6));
		// Example of the clamp: odd line, last brick 3 gives −9 + 20 + 18 = 29, reduced to 24.2.
		float borderRightPositionX = Mathf.Min(24.2f, lineStartX + 20f + (narrowestPassageEnd * 6));

		GameObject borderLeftRef = Instantiate(leftBorderPrefab, new Vector3 (borderLeftPositionX, y, leftBorderPrefab.transform.position.z), Quaternion.identity);
		borderLeftRef.transform.parent = this.gameObject.transform;

		GameObject borderRightRef = Instantiate(rightBorderPrefab, new Vector3 (borderRightPositionX, y, rightBorderPrefab.transform.position.z), Quaternion.identity);
		borderRightRef.transform.parent = this.gameObject.transform;


		//Generate Floater

		bool isNarrowPassage = narrowestPassageStart == narrowestPassageEnd;
		if (rollFloaterChance(lineLevelNumber, isNarrowPassage))
		{
			GameObject floaterPrefab = levelConfig.floaterPrefab[Random.Range(0, levelConfig.floaterPrefab.Length)];
			float floaterPositionX = Random.Range(lineStartX + (narrowestPassageStart * 6) + 1, lineStartX + (narrowestPassageEnd * 6) - 1);

			GameObject floaterRef = Instantiate(floaterPrefab, new Vector3 (floaterPositionX, y + 1.5f, floaterPrefab.transform.position.z), Quaternion.identity);
			floaterRef.transform.parent = this.gameObject.transform;

		}
		else if (lineNumber > 1 && rollBatChance(lineLevelNumber, isNarrowPassage))
		{
			// Bats centre between the first and last solid brick and swing across half that span
			// plus 2, each bat's angle 0.3 radians after the previous. Example: even line with
			// bricks 0 to 2 gives centre 0 and range 8.
			float batLineCenterPositionX = lineStartX + (narrowestPassageStart * 6) + (lineStartX + (narrowestPassageEnd * 6) - (lineStartX + (narrowestPassageStart * 6))) / 2;
			float targetAngle = Random.Range(0, Mathf.PI);

			for(int batCount = 0; batCount < levelConfig.batsCount; batCount++)
			{
				GameObject batPrefab = levelConfig.batPrefab;
				GameObject batRef = Instantiate(batPrefab, new Vector3 (batLineCenterPositionX, y - 0.5f, batPrefab.transform.position.z), Quaternion.identity);
				batRef.transform.parent = this.gameObject.transform;

				Bat batScript = batRef.GetComponent<Bat>();
				batScript.setRangeX(((lineStartX + (narrowestPassageEnd * 6f)) - (lineStartX + (narrowestPassageStart * 6f))) / 2 + 2, targetAngle + 0.3f * batCount);
			}
		}
		else if (lineNumber > 1 && rollCrusherBlockChance(lineLevelNumber, isNarrowPassage))
		{
			GameObject crusherBlockGameObject = Instantiate(levelConfig.crusherBlockPrefab, new Vector3 (0f, y + 1, levelConfig.crusherBlockPrefab.transform.position.z), Quaternion.identity);
			crusherBlockGameObject.transform.parent = this.gameObject.transform;
			crusherBlockGameObject.GetComponent<CrusherBlock>().setBorders(borderLeftPositionX, borderRightPositionX);
		}
		else if (lineNumber > 1 && rollCannonChance(lineLevelNumber, isNarrowPassage))
		{
			// Direction 1 puts the cannon 10 units inside the left border, -1 puts it 10 inside
			// the right border, and the x scale of -1 mirrors it.
			int direction = Random.Range(0, 2) == 0 ? -1 : 1;

			float cannonPositionX;
			if (direction == 1)
			{
				cannonPositionX = borderLeftPositionX + 10;
			}
			else
			{
				cannonPositionX = borderRightPositionX - 10;
			}
			
			GameObject cannonGameObject = Instantiate(levelConfig.cannonPrefab, new Vector3 (cannonPositionX, y + 1, levelConfig.cannonPrefab.transform.position.z), Quaternion.identity);
			cannonGameObject.transform.localScale = new Vector3(direction, 1, 1);
			cannonGameObject.transform.parent = this.gameObject.transform;
			cannonGameObject.GetComponent<Cannon>().setDirection(direction, Random.Range(levelConfig.cannonSleepMin, levelConfig.cannonSleepMax));
		}
		else if (lineNumber > 1 && rollVolcanoChance(lineLevelNumber, isNarrowPassage))
		{
			// Same scheme as the cannon, 11 units inside a border.
			int volcanoDirection = Random.Range(0, 2) == 0 ? -1 : 1;

			float volcanoPositionX;
			if (volcanoDirection == 1)
			{
				volcanoPositionX = borderLeftPositionX + 11;
			}
			else
			{
				volcanoPositionX = borderRightPositionX - 11;
			}

			GameObject volcanoGameObject = Instantiate(levelConfig.volcanoPrefab, new Vector3 (volcanoPositionX, y + 0.7f, levelConfig.volcanoPrefab.transform.position.z), Quaternion.identity);
			volcanoGameObject.transform.localScale = new Vector3(volcanoDirection, 1, 1);
			volcanoGameObject.transform.parent = this.gameObject.transform;
			float volcanoSleepTime = Random.Range(levelConfig.volcanoSleepMin, levelConfig.volcanoSleepMax);
			volcanoGameObject.GetComponent<Volcano>().setSleepTime(volcanoSleepTime);
		}

		if (isScoreLine(lineNumber))
		{
			// Every LINES_PER_SCORE lines, a mark showing the line number goes midway between the
			// first and last solid brick.
			if (lineNumber % GameModel.LINES_PER_SCORE == 0)
			{
				float scoreMarkY = y + 1.5f;
				float scoreMarkPositionX = lineStartX + (narrowestPassageStart * 6);
				scoreMarkPositionX += (lineStartX + (narrowestPassageEnd * 6) - scoreMarkPositionX) / 2;

				GameObject scoreMarkObject = Instantiate(scoreMark, new Vector3(scoreMarkPositionX, scoreMarkY, scoreMark.transform.position.z), Quaternion.identity);
				scoreMarkObject.transform.parent = this.gameObject.transform;
				scoreMarkObject.GetComponentInChildren<TextMesh>().text = lineNumber.ToString();
			}

			if (lineNumber == scoreModel.getHighscore())
			{
				// 5 units left of the first brick, or 5 right of the line start when the first
				// brick is index 0. Example: even line, first brick 0 gives −11, moved to −1;
				// first brick 2 gives 1.
				float markerPositionX = Mathf.Max(lineStartX + (narrowestPassageStart * 6) - 5);
				if (markerPositionX <= lineStartX)
				{
					markerPositionX = lineStartX + 5;
				}

				Instantiate(highscoreLine, new Vector3(markerPositionX, y - 0.1f, highscoreLine.transform.position.z), Quaternion.identity);
			}
		}

		// Other players' scores recorded at this line; one picked at random gets a named marker
		// placed like the highscore line.
		List<com.shephertz.app42.paas.sdk.csharp.game.Game.Score> scoresForMarkers = App42Controller.i.getAllScoresByLineNumber(lineNumber, GameModel.gameMode);

		if (scoresForMarkers.Count > 0)
		{
			com.shephertz.app42.paas.sdk.csharp.game.Game.Score score = scoresForMarkers[Random.Range(0, scoresForMarkers.Count)];

			float highscoreLinePositionX = Mathf.Max(lineStartX + (narrowestPassageStart * 6) - 5);
			if (highscoreLinePositionX <= lineStartX)
			{
				highscoreLinePositionX = lineStartX + 5;
			}

			GameObject highscoreMarkerObject = Instantiate(highscoreLine, new Vector3(highscoreLinePositionX, y - 0.1f, highscoreLine.transform.position.z), Quaternion.identity);
			highscoreMarkerObject.GetComponent<HighscoreMark>().setText(score.GetFacebookProfile().GetName());
		}

		// Time attack checkpoints carry the recorded time for this line; main checkpoint lines use
		// their own prefab, with z taken from the regular prefab in both cases.
		if (GameModel.isTimeAttackGame() && lineNumber % GameModel.LINES_PER_CHECKPOINT == 0)
		{
			float lineTime = timeModel.getTimeRecord(lineNumber);

			float timeCheckpointLineY = y - 0.1f;
			float timeCheckpointLinePositionX = lineStartX + (narrowestPassageStart * 6f) - 5;
			if (timeCheckpointLinePositionX <= lineStartX)
			{
				timeCheckpointLinePositionX = lineStartX + 5;
			}

			GameObject newCheckpoint;
			if (System.Array.Exists(TimeCheckpoint.mainCheckpointLines, element => element == lineNumber))
			{
				newCheckpoint = Instantiate(timeMainCheckpointLinePrefab, new Vector3(timeCheckpointLinePositionX, timeCheckpointLineY, timeCheckpointLinePrefab.transform.position.z), Quaternion.identity);
			}
			else
			{
				newCheckpoint = Instantiate(timeCheckpointLinePrefab, new Vector3(timeCheckpointLinePositionX, timeCheckpointLineY, timeCheckpointLinePrefab.transform.position.z), Quaternion.identity);
			}

			newCheckpoint.GetComponent<TimeCheckpoint>().setLine(lineNumber, lineTime);
		}

		// Pickups are rolled last, after all scene objects for the line exist.
		return new LineConfig() {
			lineNumber = lineNumber,
			bricks = line,
			pickups = generatePickupsForLine(line, lineNumber)
		};
	}

	/// <summary>
	/// Shuffles candidate slots and rolls each; once a pickup other than a diamond lands, the rest
	/// of the line can only get diamonds, so a line holds at most one such pickup. Time attack
	/// lines allow only diamonds from the start, and during a diamond rush spike slots are
	/// candidates too.
	/// </summary>
	private Pickups[] generatePickupsForLine(int[] line, int lineNumber)
	{
		bool onlyDiamonds = GameModel.isTimeAttackGame();
		int[] emptyBricks = DiamondRushModel.i.isEffectActive() ? getBrickPositions(line) : getNormalBrickPositions(line);
		GameModel.shuffleArray(emptyBricks);

		Pickups[] pickups = new Pickups[GameModel.BRICKS_PER_LINE];

		foreach (int position in emptyBricks)
		{
			pickups[position] = tryGeneratePickup(lineNumber, position, onlyDiamonds);

			if (onlyDiamonds == false && pickups[position] != Pickups.none && pickups[position] != Pickups.diamond)
			{
				onlyDiamonds = true;
			}
		}

		return pickups;
	}

	private int getLineLevelNumber(int lineNumber)
	{
		if (GameModel.isTimeAttackGame()) 
		{
			return 0;
		}

		if (GameModel.isHardGame())
		{
			return levels.Length - 1;
		}

		int levelStartsFromLine = 0;
		int lineLevelNumber = 0;

		do
		{
			levelStartsFromLine += levels[lineLevelNumber % levels.Length].duration;
			lineLevelNumber++;
		}
		while(levelStartsFromLine <= lineNumber);

		return (lineLevelNumber - 1) % levels.Length;
	}

	/// <summary>
	/// Works from the previous line's walkable slots (normal or moving spike). It first may put
	/// spikes on slots reachable from each, then puts normal bricks on those reachable slots,
	/// overwriting spikes, so every walkable slot leads to at least one walkable brick. Last,
	/// normal bricks may become moving spikes.
	/// </summary>
	private int[] buildLine(int lineNumber, int lineLevelNumber)
	{
		bool isEvenLine = (lineNumber % 2) == 0;
		int[] previousLine = lines[lineNumber - 1].bricks;

		int[] line = { 
			GameModel.BRICK_NONE, 
			GameModel.BRICK_NONE, 
			GameModel.BRICK_NONE,
			GameModel.BRICK_NONE
		};

		// From odd slot i an even line offers i−1 and i; from even slot i an odd line offers i and
		// i+1. On even lines index 3 is never used: i−1 needs i > 1 and i needs i < 3.
		for (int i = 0; i < GameModel.BRICKS_PER_LINE; i++)
		{
			if (previousLine[i] == GameModel.BRICK_NORMAL || previousLine[i] == GameModel.BRICK_MOVING_SPIKE)
			{
				if (isEvenLine)
				{
					if (i > 1 && rollSpikeChance(lineLevelNumber))
					{
						line[i - 1] = GameModel.BRICK_SPIKE;
					}

					if (i < 3 && rollSpikeChance(lineLevelNumber))
					{
						line[i] = GameModel.BRICK_SPIKE;
					}
				}
				else
				{
					if (rollSpikeChance(lineLevelNumber))
					{
						line[i] = GameModel.BRICK_SPIKE;
					}

					if (i < 4 && rollSpikeChance(lineLevelNumber))
					{
						line[i + 1] = GameModel.BRICK_SPIKE;
					}
				}
			}
		}

		for (int i = 0; i < GameModel.BRICKS_PER_LINE; i++)
		{
			if (previousLine[i] == GameModel.BRICK_NORMAL || previousLine[i] == GameModel.BRICK_MOVING_SPIKE)
			{
				// A fork fills both reachable slots; otherwise one of the two is picked at random.
				bool forked = Random.Range(0f, 1f) < GameModel.FORK_CHANCE;

				if (forked)
				{
					if (isEvenLine)
					{
						if (i > 1)
						{
							line[i - 1] = GameModel.BRICK_NORMAL;
						}

						if (i < 3)
						{
							line[i] = GameModel.BRICK_NORMAL;
						}
					}
					else
					{
						line[i] = GameModel.BRICK_NORMAL;

						if (i < 4)
						{
							line[i + 1] = GameModel.BRICK_NORMAL;
						}
					}
				}
				else
				{
					if (isEvenLine)
					{
						// Random.Range with ints excludes its maximum, so this picks i−1 or i,
						// clamped to 0–2. Example: i 0 gives −1 or 0, both becoming 0.
						int brickToAssign = Mathf.Clamp (Random.Range(i - 1, i + 1), 0, 2);

						line[brickToAssign] = GameModel.BRICK_NORMAL;
					}
					else
					{
						// Picks i or i+1, clamped to 0–3.
						int brickToAssign = Mathf.Clamp(Random.Range(i, i + 2), 0, 3);

						line[brickToAssign] = GameModel.BRICK_NORMAL;
					}
				}
			}
		}

		// Same gate as spikes: no bomb clearing, no boost and a positive level probability.
		if (clearLinesCounter == 0 && !square.isBoosting() && levels[lineLevelNumber].movingSpikesProbability > 0)
		{
			for (int i = 0; i < GameModel.BRICKS_PER_LINE; i++)
			{
				if (line[i] == GameModel.BRICK_NORMAL && Random.Range(0f, 1f) < levels[lineLevelNumber].movingSpikesProbability)
				{
					line[i] = GameModel.BRICK_MOVING_SPIKE;
				}
			}
		}

		return line;
	}

	/// <summary>
	/// Fails during bomb clearing and boosts, and never succeeds when the level probability is 0.
	/// </summary>
	private bool rollSpikeChance(int lineLevelNumber)
	{
		return clearLinesCounter == 0 && !square.isBoosting() && levels[lineLevelNumber].spikesProbability > 0 && Random.value <= levels[lineLevelNumber].spikesProbability;
	}

	/// <summary>
	/// Refuses a floater on a narrow line right after a narrow line that got one, and needs at
	/// least one floater prefab; lastLineNarrow ends true only for a narrow line that got a
	/// floater.
	/// </summary>
	private bool rollFloaterChance(int lineLevelNumber, bool isNarrowPassage)
	{
		bool result = clearLinesCounter == 0 && !square.isBoosting() && (!isNarrowPassage || !lastLineNarrow) && levels[lineLevelNumber].floaterPrefab.Length > 0 && Random.value <= levels[lineLevelNumber].floaterProbability;

		if (result && isNarrowPassage)
		{	
			lastLineNarrow = true;
		}
		else
		{
			lastLineNarrow = false;
		}

		return result;
	}

	/// <summary>
	/// Bats need a wide line and always clear lastLineNarrow.
	/// </summary>
	private bool rollBatChance(int lineLevelNumber, bool isNarrowPassage)
	{
		bool result = clearLinesCounter == 0 && !square.isBoosting() && !isNarrowPassage && levels[lineLevelNumber].batPrefab != null && Random.value <= levels[lineLevelNumber].batProbability;

		lastLineNarrow = false;

		return result;
	}

	/// <summary>
	/// The crusher, cannon and volcano rolls follow the floater's pattern with their own prefab and
	/// probability.
	/// </summary>
	private bool rollCrusherBlockChance(int lineLevelNumber, bool isNarrowPassage)
	{
		bool result = clearLinesCounter == 0 && !square.isBoosting() && (!isNarrowPassage || !lastLineNarrow) && levels[lineLevelNumber].crusherBlockPrefab != null && Random.value <= levels[lineLevelNumber].crusherBlockProbability;

		if (result && isNarrowPassage)
		{	
			lastLineNarrow = true;
		}
		else
		{
			lastLineNarrow = false;
		}

		return result;
	}

	private bool rollCannonChance(int lineLevelNumber, bool isNarrowPassage)
	{
		bool result = clearLinesCounter == 0 && !square.isBoosting() && (!isNarrowPassage || !lastLineNarrow) && levels[lineLevelNumber].cannonPrefab != null && Random.value <= levels[lineLevelNumber].cannonProbability;

		if (result && isNarrowPassage)
		{	
			lastLineNarrow = true;
		}
		else
		{
			lastLineNarrow = false;
		}

		return result;
	}

	private bool rollVolcanoChance(int lineLevelNumber, bool isNarrowPassage)
	{
		bool result = clearLinesCounter == 0 && !square.isBoosting() && (!isNarrowPassage || !lastLineNarrow) && levels[lineLevelNumber].volcanoPrefab != null && Random.value <= levels[lineLevelNumber].volcanoProbability;

		if (result && isNarrowPassage)
		{	
			lastLineNarrow = true;
		}
		else
		{
			lastLineNarrow = false;
		}

		return result;
	}

	private bool canCreateSpike(int x, bool evenLine)
	{
		return evenLine ? (x > 1 && x < 3) : (x < 4);
	}

	public bool isZoomEnabled() 
	{
		return cameraController.ZoomEnabled;
	}

	/// <summary>
	/// Starts zoom, restarting its timer if it is already on, plays the pickup's animation and
	/// disables its collider so it stops colliding.
	/// </summary>
	public void pickupEye(GameObject eye)
	{
		cameraController.ZoomEnabled = true;
		cameraFollowTimer = 0;

		eye.GetComponent<Animation>().Play("cloud-away");
		eye.GetComponent<BoxCollider2D>().enabled = false;

		GameStats.i.runPickupZoom++;

		indicatorsController.ShowIndicator(IndicatorsController.IndicatorType.Zoom);
	}

	public void pickupDiamondAndDestroy(GameObject diamond)
	{
		// Worth currentLevel.diamondValue; the diamond's parent object is destroyed, and the
		// pickup counts toward the magnet mission when a magnet is active.
		int value = currentLevel.diamondValue;

		showDiamondFloatingText("+" + value, diamond.transform.position);

		Destroy(diamond.transform.parent.gameObject);
		
		diamondsModel.addDiamonds(value);
		GameStats.i.runPickupDiamond += value;

		if (MagnetModel.i.isActive())
			collectDiamondUsingMagnet++;

		SocialManager.i.UpdateAchievements(AchievementEventType.COLLECT_X_DIAMONDS, true, 1);
		MissionManager.i.UpdateCurrentMissions(MissionType.COLLECT_X_DIAMONDS, value);
	}

	private void showDiamondFloatingText(string text, Vector3 position)
	{
		GameObject diamond = Instantiate(diamondFloatingTextPrefab, position, Quaternion.identity);
		diamond.GetComponentInChildren<TextMesh>().text = text;
	}

	public void pickupHat(GameObject hat)
	{	
		hat.GetComponent<Animation>().Play();
		AudioManager.i.PlayOneShot("woosh");

		hat.GetComponent<BoxCollider2D>().enabled = false;

		// Adds one shield charge, capped at the skill's maximum. Example: maximum 3 with 3 charges
		// stays 3. A helmet is put on only if none is worn.
		SkillsModel.shieldDurability = System.Math.Min(skillsModel.getShieldDurability(), SkillsModel.shieldDurability + 1);

		if (!square.isWearingShield())
		{
			square.wearShield(helmetPrefab, shieldVisualModel.getCurrentItem());
		}

		helmetsCounter.updateHudView();
	}

	public void pickupBomb(GameObject bomb)
	{
		GameStats.i.runPickupBomb++;

		Hand.i.takeItem(Hand.Items.Bomb);
		bomb.GetComponent<Animation>().Play();
		AudioManager.i.PlayOneShot("woosh");
	}		

	/// <summary>
	/// Flash, sound and explosion, then every tagged obstacle in the scene is destroyed, including
	/// those on the lines already generated ahead.
	/// </summary>
	public void useBomb()	
	{
		flashBang.flash();
		square.playBombSound();

		Vector3 bombPosition = squareGameObject.transform.position;
		bombPosition.y += 0.5f;
		bombPosition.z = -9f;

		showBombExplosion(bombPosition);
		destroyAllObstacles();

		// Keeps the following lines clear. Example: bomb range 16 with linesAhead 6 sets 10, so
		// the next 10 generated lines have no spikes or obstacles.
		clearLinesCounter = skillsModel.getBombRange() - linesAhead;
		useBombCountInSingleGame++;

		MissionManager.i.UpdateCurrentMissions(MissionType.USE_X_BOMBS, 1);
	}

	public void useMagnet()
	{
		useMagnetInSingleGame++;
	}

	/// <summary>
	/// The screenshot is requested now; the explosion waits one frame in the coroutine.
	/// </summary>
	public void explodeSquare()
	{
		StartCoroutine(explodeSquareCoroutine());
		Screenshot.i.capture(0f);
	}

	public IEnumerator explodeSquareCoroutine()
	{
		// Waits one frame before hiding the square and ending the run.
		yield return 0;

		GameObject squareSprite = squareGameObject.transform.GetChild(0).gameObject;

		squareSprite.GetComponent<SquareSprite>().TrailController.endEmiting();

		showExplosion(squareSprite.transform.position);

		squareSprite.GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		square.hideShield();
		square.playExplodeSound();

		gameOver();
	}

	private void showExplosion(Vector3 position)
	{
		Instantiate(explosionParticlesPrefab, position, Quaternion.identity);
	}

	private void showBombExplosion(Vector3 position)
	{
		Instantiate(bombExplosionPrefab, position, Quaternion.identity);
	}

	/// <summary>
	/// The body runs once per run; later calls while over do nothing until a continue clears
	/// gameOverState. It turns off input, zoom and camera following, saves time attack records,
	/// pauses music and shows the game over screen.
	/// </summary>
	public void gameOver()
	{
		if (!isGameOver())
		{
			boostButton.hide();
            InputController.i.isInputReceiver = false;
			gameOverState = true;

			if (GameModel.isTimeAttackGame())
			{
				timeModel.saveTimerRecords();
			}

			cameraController.ZoomEnabled = false;
			indicatorsController.HideIndicator(IndicatorsController.IndicatorType.Zoom);
			cameraController.target = null;

			AudioManager.i.PauseMusic();
			muteInGameSound = true;

			gameOverController.show();
		}
	}

	/// <summary>
	/// Builds one end-of-run event with time in milliseconds, diamonds, death cause and continue
	/// use; time attack reports the line reached as score, other modes the score plus stats for
	/// each skill whose probability or distance is above 0. The event goes to achievements and
	/// analytics, then missions get per-mode and per-run counts.
	/// </summary>
	public void handleEndGameAchievements()	
	{
		Dictionary<string, object> data = new Dictionary<string, object>{
			{"time", Mathf.FloorToInt(runTimer * 1000)},
			{"diamonds", GameStats.i.runPickupDiamond},
			{"deathCause", GameStats.i.runDeathCause},
			{"continue_game", GameStats.i.runContinueGameUsed}
		};

		if (GameModel.isTimeAttackGame())
		{
			data.Add("score", getCurrentLine());
		}
		else
		{
			if (GameModel.isNormalGame()) 
			{
				data.Add("levelIndex", currentLevelIndex);
			}
			
			data.Add("score", scoreModel.getScore());
			data.Add("pickup_zoom", GameStats.i.runPickupZoom);

			if (skillsModel.getBombProbability() > 0)
			{
				data.Add("pickup_bomb", GameStats.i.runPickupBomb);
				data.Add("use_bomb", GameStats.i.runUseBomb);
			}

			if (skillsModel.getMagnetProbability() > 0)
			{
				data.Add("pickup_magnet", GameStats.i.runPickupMagnet);
				data.Add("use_magnet", GameStats.i.runUseMagnet);
			}

			if (skillsModel.getDiamondRushProbability() > 0)
			{
				data.Add("pickup_diamond_rush", GameStats.i.runPickupDiamondRush);
			}

			if (skillsModel.getBoostDistance() > 0)
			{
				data.Add("boost_use", GameStats.i.runUseBoost);
			}
		}

		string tag = GameModel.getGameModeName();
		EndGameEvent evt = new EndGameEvent(tag, data);

		Achievements.i.handleEvent(evt);
		AnalyticsManager.i.handleEndGameEvent(evt);

		if (GameModel.gameMode == GameModel.GameMode.Normal)
		{
			SocialManager.i.UpdateAchievements(AchievementEventType.BEAT_X_DISTANCE_IN_ADVENTURE, false, scoreModel.getHighscore());
			MissionManager.i.UpdateCurrentMissions(MissionType.BEAT_X_DISTANCE_IN_ADVENTURE, scoreModel.getScore());
			MissionManager.i.UpdateCurrentMissions(MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_ADVENTURE, scoreModel.getScore());
			MissionManager.i.UpdateCurrentMissions(MissionType.COLLECT_X_OR_MORE_DIAMONDS_IN_Z_GAMES_IN_A_ROW_ADVENTURE, GameStats.i.runPickupDiamond);
			MissionManager.i.UpdateCurrentMissions(MissionType.USE_AT_LEAST_X_BOMBS_IN_Y_GAMES_IN_A_ROW_ADVENTURE, useBombCountInSingleGame);
			MissionManager.i.UpdateCurrentMissions(MissionType.GATHER_AT_LEAST_X_DIAMONDS_USING_MANGETS_IN_Y_GAMES_IN_A_ROW_ADVENTURE, collectDiamondUsingMagnet);
		}

		if (GameModel.gameMode == GameModel.GameMode.Hard)
		{
			SocialManager.i.UpdateAchievements(AchievementEventType.BEAT_X_DISTANCE_IN_HARD, false, scoreModel.getHighscore());
			MissionManager.i.UpdateCurrentMissions(MissionType.BEAT_X_DISTANCE_IN_HARD, scoreModel.getScore());
			MissionManager.i.UpdateCurrentMissions(MissionType.END_GAME_BETWEEN_X_AND_Y_JUMPS_Z_TUMES_IN_A_ROW_HARD, scoreModel.getScore());
			MissionManager.i.UpdateCurrentMissions(MissionType.COLLECT_X_OR_MORE_DIAMONDS_IN_Z_GAMES_IN_A_ROW_HARD, GameStats.i.runPickupDiamond);
			MissionManager.i.UpdateCurrentMissions(MissionType.USE_AT_LEAST_X_BOMBS_IN_Y_GAMES_IN_A_ROW_HARD, useBombCountInSingleGame);
			MissionManager.i.UpdateCurrentMissions(MissionType.GATHER_AT_LEAST_X_DIAMONDS_USING_MANGETS_IN_Y_GAMES_IN_A_ROW_HARD, collectDiamondUsingMagnet);
		}

		MissionManager.i.UpdateCurrentMissions(MissionType.USE_X_BOMBS_IN_A_SINGLE_GAME, useBombCountInSingleGame);
		MissionManager.i.UpdateCurrentMissions(MissionType.USE_X_MAGNET_IN_A_SINGLE_GAME, useMagnetInSingleGame);
		MissionManager.i.UpdateCurrentMissions(MissionType.COLLECT_X_DIAMONDS_IN_SINGLE_GAME, GameStats.i.runPickupDiamond);
		SocialManager.i.UpdateAchievements(AchievementEventType.COLLECT_X_DIAMONDS_IN_SINGLE_GAME, false, GameStats.i.runPickupDiamond);
	}

	/// <summary>
	/// Reports character, trail, mode, control method and shield (or none), then counts a play for
	/// the current mode's mission.
	/// </summary>
	private void handleStartGameEvent()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>{
			{"character", charactersModel.getCurrentRawItemName()},
			{"trail", trailsModel.getCurrentRawItemName()},
			{"game_mode", GameModel.getGameModeName()},
			{"control_method", InputController.i.isTapMode() ? "tap" : "swipe"}
		};

		if (square.isWearingShield())
		{
			parameters.Add("shield", shieldVisualModel.getCurrentRawItemName());
		}
		else
		{
			parameters.Add("shield", "none");
		}

		AnalyticsManager.i.handleStartGameEvent(parameters);

		if (GameModel.gameMode == GameModel.GameMode.Normal)
		{
			SocialManager.i.UpdateAchievements(AchievementEventType.PLAY_ADVENTURE_X_TIMES, true, 1);
			MissionManager.i.UpdateCurrentMissions(MissionType.PLAY_ADVENTURE_X_TIMES, 1);
		}
		else if (GameModel.gameMode == GameModel.GameMode.Hard)
		{
			MissionManager.i.UpdateCurrentMissions(MissionType.PLAY_HERO_X_TIMES, 1);
		}
		else if (GameModel.gameMode == GameModel.GameMode.TimeAttack)
		{
			MissionManager.i.UpdateCurrentMissions(MissionType.PLAY_RACE_X_TIMES, 1);
		}
	}

	/// <summary>
	/// GameModel.gameMode is static and outlives the reload, so the new scene's Start skips the
	/// main menu and starts this mode.
	/// </summary>
	public void restartGame(GameModel.GameMode gameMode)
	{
		GameModel.gameMode = gameMode;
		StartCoroutine(fadeOutAndRestartScene());
	}

	private IEnumerator fadeOutAndRestartScene()
	{
		float fadeTime = GetComponent<Fading>().BeginFade(1, 3);
		yield return new WaitForSeconds(1 / fadeTime);

		UnityEngine.SceneManagement.SceneManager.LoadScene("play_ds");
	}

	/// <summary>
	/// Order matters: the start lines must exist before nextLine reads lines[0], skills are set up
	/// before the shield check reads durability, and input only arrives 0.5 seconds later.
	/// </summary>
	public void startGame(GameModel.GameMode gameMode)
	{
		GameModel.gameMode = gameMode;
        diamondsController.showScoreCounter();

		// Example with gamesTillAskForControlMethod 3: stored 0 to 2 are just raised, 3 shows the
		// prompt and stores 4, and from then on nothing changes.
		int askForControlMethod = Prefs.loadAskForControlMethod();
		if (askForControlMethod == gamesTillAskForControlMethod)
		{
			selectControlMethod.SetActive(true);
			selectControlMethod.GetComponent<SelectControlMethod>().showCaption(true);
			Prefs.saveAskForControlMethod(askForControlMethod + 1);
		} 
		else if (askForControlMethod < gamesTillAskForControlMethod)
		{
			Prefs.saveAskForControlMethod(askForControlMethod + 1);
		}

		generateStartLines();
		cameraController.setTarget (squareGameObject.transform, true);

		menuController.hideMainMenu();

		muteInGameSound = false;

		StartCoroutine(waitAndGiveInput(0.5f));
		showControlInstructions();

		gameOverController.setGameStarted();

		square.setSquarePrefab(charactersModel.getCurrentItem().getId(), true);

		skillsModel.setupParameters();
		helmetsCounter.updateHudView();

		if (SkillsModel.shieldDurability > 0)
		{
			wearShield();
		}

		square.setTrailPrefab(trailsModel.getCurrentItem().getPrefab());

		// Setup additional features
		if (skillsModel.getBoostDistance() > 0)
		{
			boostButton.run();
		}

		Hand.i.initBackpack();

		// Moves from line -1 to 0 without starting the run; gameStarted waits for the first move.
		nextLine();

		handleStartGameEvent();

		AudioManager.i.PlayMusicWithDelay(gameMode, 0.1f);
	}

	private void showControlInstructions()
	{
		instructionsGameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the tap or swipe instructions for the current input mode; does nothing unless both
	/// objects are set.
	/// </summary>
	public void updateControlInstructions()
	{
		if (tapInstructionsGameObject != null && swipeInstructionsGameObject != null)
		{
			if (InputController.i.isTapMode())
			{
				tapInstructionsGameObject.SetActive(true);
           		swipeInstructionsGameObject.SetActive(false);
			}
			else
			{
				tapInstructionsGameObject.SetActive(false);
           		swipeInstructionsGameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// After the delay, input is accepted and the menu object is switched off.
	/// </summary>
	private IEnumerator waitAndGiveInput(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		InputController.i.isInputReceiver = true;
        menuController.gameObject.SetActive(false);
	}

	public void continueGameForVideo()
	{
		AdsManager.i.showRewardedAdPlacement(handleContinueGameVideoResult, AdsManager.PLACEMENT_CONTINUE);
	}

	/// <summary>
	/// A failed ad hides the continue option and shows stats instead.
	/// </summary>
	private void handleContinueGameVideoResult(bool success)
	{
		Debug.Log("handleContinueGameVideoResult " + success);
		if (success)
		{
			GameStats.i.runContinueGameUsed = GameStats.CONTINUE_USED_ADS;
			continueGame();
		}
		else
		{
			gameOverController.hideContinueShowStats();
		}
	}

	public void continueGame()
	{
		muteInGameSound = false;
		StartCoroutine(waitAndContinueGame(0.5f));
	}

	/// <summary>
	/// After 0.5 seconds, and only if the run is still over, clears nearby obstacles and puts
	/// currentLine, currentX and currentColorLine back to the last safe values. gameStarted returns
	/// to false, so timers wait for the next move, which runs onFirstLine again.
	/// </summary>
	private IEnumerator waitAndContinueGame(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		if (isGameOver())
		{
			// Removes every tagged obstacle whose y is less than 2 above the square's last
			// position, which includes everything below it.
			destroyNearbyObstacles(square.getLastPosition(), 2);

			gameOverState = false;
			gameStarted = false;
			InputController.i.isInputReceiver = true;
			cameraController.setTarget (squareGameObject.transform, true);

			currentX = lastX;
			currentColorLine = lastColorLine;
			currentLine = lastLineNumber;

			square.reanimate();

			if (SkillsModel.shieldDurability > 0)
			{
				wearShield();
			}

			AudioManager.i.StopAllSounds();
			AudioManager.i.UnPauseMusic();
		}
	}

	/// <summary>
	/// The cost scales with the score, or with the line reached in time attack; see
	/// getContinueCost.
	/// </summary>
	public bool canContinueForDiamonds()
	{
		return diamondsModel.haveDiamonds(getContinueCost());
	}

	/// <summary>
	/// Charges and continues only when affordable; otherwise nothing happens.
	/// </summary>
	public void continueGameForDiamonds()
	{
		if (canContinueForDiamonds())
		{
			int continueCost = getContinueCost();
			diamondsModel.removeDiamonds(continueCost);
			AnalyticsManager.i.handleDiamondSink(continueCost, DiamondsModel.Sink.BuyContinueGame);

			continueGame();
		}
	}
		
	/// <summary>
	/// Searches the scene for each tag; every match is exploded through its component in
	/// destroyObstacle.
	/// </summary>
	private void destroyAllObstacles()
	{
		destroyAll("dragon");
		destroyAll("floater");
		destroyAll("spikes");
		destroyAll("crusher blocks");
		destroyAll("bat");
		destroyAll("cannon");
		destroyAll("cannonball");
		destroyAll("volcano");
	}

	private void destroyAll(string tag)
	{
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
		foreach (GameObject destroyableObject in gameObjects)
		{
			destroyObstacle(tag, destroyableObject);
		}
	}

	private void destroyNearbyObstacles(Vector3 position, float range)
	{
		destroyNearby("dragon", position, range);
		destroyNearby("floater", position, range);
		destroyNearby("spikes", position, range);
		destroyNearby("crusher blocks", position, range);
		destroyNearby("bat", position, range);
		destroyNearby("cannon", position, range);
		destroyNearby("cannonball", position, range);
		destroyNearby("volcano", position, range);
	}

	private void destroyNearby(string tag, Vector3 position, float range)
	{
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
		foreach (GameObject destroyableObject in gameObjects)
		{
			if (destroyableObject.transform.position.y - position.y < range)
				destroyObstacle(tag, destroyableObject);
		}
	}

	/// <summary>
	/// Each tag maps to its component type, looked up on the object or a parent; an object without
	/// one is left alone.
	/// </summary>
	private void destroyObstacle(string tag, GameObject obstacle)
	{
		switch (tag)
		{
			case "spikes":
				Spikes spikes = obstacle.GetComponentInParent<Spikes>();
				if (spikes == null) 
					obstacle.GetComponentInParent<MovingSpikes>();
				 
				if (spikes != null) 
					spikes.explode();
				break;
			case "floater":
				explodeObstacle<Floater>(obstacle);
				break;
			case "dragon":
				explodeObstacle<Dragon>(obstacle);
				break;
			case "bat":
				explodeObstacle<Bat>(obstacle);
				break;
			case "crusher blocks":
				explodeObstacle<CrusherBlock>(obstacle);
				break;
			case "cannon":
				explodeObstacle<Cannon>(obstacle);
				break;
			case "cannonball":
				explodeObstacle<CannonBall>(obstacle);
				break;
			case "volcano":
				explodeObstacle<Volcano>(obstacle);
				break;
			default:
				Destroy(obstacle.transform);
				break;
		}
	}

	/// <summary>
	/// Looks for the Explodable type on the object or its parents and does nothing if none is
	/// found.
	/// </summary>
	private void explodeObstacle<T>(GameObject obstacle) where T: Explodable
	{
		T explodableObject = obstacle.GetComponentInParent<T>();
		if (explodableObject != null) 	
			explodableObject.explode();
	}

	/// <summary>
	/// Rounded product of the score, or the line in time attack, and CONTINUE_COST_MULTIPLIER.
	/// Example: score 40 with a multiplier of 0.5 costs 20 diamonds.
	/// </summary>
	public int getContinueCost()
	{
		if (GameModel.isTimeAttackGame())
		{
			return Mathf.RoundToInt(getCurrentLine() * GameModel.CONTINUE_COST_MULTIPLIER);
		}
		else
		{
			return Mathf.RoundToInt(scoreModel.getScore() * GameModel.CONTINUE_COST_MULTIPLIER);
		}

	}

	public bool isGameStarted()
	{
		return gameStarted;
	}

	/// <summary>
	/// Started by a first move, not over and not paused; the zoom and run timers depend on it.
	/// </summary>
	public bool isPlaying() 
	{
		return isGameStarted() && !isGameOver() && !isGamePaused();
	}

	public LevelConfig getCurrentLevel() 
	{
		return currentLevel;
	}

	public bool isGameOver()
	{
		return gameOverState;
	}

	public bool isGamePaused()
	{
		return pauseGameState;
	}

	public bool isInGameSoundMuted()
	{
		return muteInGameSound;
	}

	public void pauseGame()
	{
		pauseGameState = true;
		AudioManager.i.PauseMusic();
	}

	/// <summary>
	/// Acts only when paused, so a repeated call does not unpause music again.
	/// </summary>
	public void unpauseGame()
	{
		if (isGamePaused())
		{
			AudioManager.i.UnPauseMusic();
			pauseGameState = false;
		}
	}

	/// <summary>
	/// Per-level inspector settings. duration is the level's length in lines and
	/// colorChangeFrequency the lines between palette changes; obstacle probabilities are rolled
	/// once per generated line, spike and moving spike ones per slot, zoomProbability per candidate
	/// brick.
	/// </summary>
	[System.Serializable]
	public class LevelConfig
	{
		public int colorSetIndex;
		public int colorChangeFrequency = 10;
		public int brickSetIndex;

		public int borderSetIndex;

		public int duration = 100;

		public GameObject spikesPrefab;
		public float spikesProbability;

		public GameObject movingSpikesPrefab;
		public float movingSpikesProbability;

		public float cameraRotationMin = -0.08f;
		public float cameraRotationMax = 0.08f;
		public float cameraRotationSpeed = 1;

		public GameObject[] floaterPrefab;
		public float floaterProbability;

		public float lavaSpeed = 3;

		public GameObject batPrefab;
		public int batsCount = 1;
		public float batProbability;

		public GameObject crusherBlockPrefab;
		public float crusherBlockProbability;

		public GameObject cannonPrefab;
		public float cannonProbability;
		public float cannonSleepMin = 2;
		public float cannonSleepMax = 2;

		public GameObject volcanoPrefab;
		public float volcanoProbability;
		public float volcanoSleepMin = 2;
		public float volcanoSleepMax = 2;

		public float zoomProbability;
		public int diamondValue = 1;
	}

	/// <summary>
	/// Record of one generated line: bricks holds a BRICK_* code per slot and pickups the type
	/// placed on each slot.
	/// </summary>
	public class LineConfig
	{
		public int lineNumber;
		public int[] bricks = new int[GameModel.BRICKS_PER_LINE];
		public Pickups[] pickups = new Pickups[GameModel.BRICKS_PER_LINE];
	}

	[System.Serializable]
	public class ColorSet
	{
		public ColorPalette[] colors;
	}

	[System.Serializable]
	public class BrickSet
	{
		public GameObject[] bricks;
	}

	[System.Serializable]
	public class BorderSet
	{
		public GameObject[] borders;
	}

	[System.Serializable]
	public class ColorPalette
	{
		public Color32 background;
		public Color32 backgroundObjects;
		public Color32 foreground;
		public Color32 foregroundShadow;
		public Color32 foregroundAccent;
		public Color32 foregroundDetails;

		/// <summary>
		/// Copies every colour into a new palette, so the clone can change without touching the
		/// original.
		/// </summary>
		public ColorPalette Clone()
		{
			ColorPalette clone = new ColorPalette();

			clone.background = new Color32(background.r, background.g, background.b, background.a);
			clone.backgroundObjects = new Color32(backgroundObjects.r, backgroundObjects.g, backgroundObjects.b, backgroundObjects.a);
			clone.foreground = new Color32(foreground.r, foreground.g, foreground.b, foreground.a);
			clone.foregroundShadow = new Color32(foregroundShadow.r, foregroundShadow.g, foregroundShadow.b, foregroundShadow.a);
			clone.foregroundAccent = new Color32(foregroundAccent.r, foregroundAccent.g, foregroundAccent.b, foregroundAccent.a);
			clone.foregroundDetails = new Color32(foregroundDetails.r, foregroundDetails.g, foregroundDetails.b, foregroundDetails.a);

			return clone;
		}
	}

	/// <summary>
	/// none comes first, so a new Pickups array starts with every slot at none.
	/// </summary>
	public enum Pickups
	{
		none,
		diamond,
		zoom,
		bomb,
		magnet,
		diamondRush,
		hat
	}

	public int getCurrentLine()
	{
		return currentLine;
	}

	/// <summary>
	/// Only queues the result; Update shows the success effects on its next frame.
	/// </summary>
	public void paymentSuccess()
	{
		GameModel.queuedPaymentSuccess = true;
	}

	public void paymentFailure()
	{
		shopController.paymentFailure();
	}

	private void showPaymentSuccess()
	{
		shopController.removeAdsPurchased();
		showConfetti();

		AudioManager.i.PlayOneShot("cash_register");
	}

    public void showConfetti()
    {
        confettiParticles.Clear();
		confettiParticles.Play();

		AudioManager.i.PlayOneShot("hooray");
    }

    /// <summary>
    /// Puts the shared materials back on level 0's first palette when the application quits.
    /// </summary>
    void OnApplicationQuit()
    {
		currentPalette = colorSets[levels[0].colorSetIndex].colors[0];
		updateMaterialsColors();
    }

	/// <summary>
	/// Runs before Start. While deletePrefs is set, all PlayerPrefs are wiped on every load. Only
	/// the first instance becomes i and initialises Facebook; the screen is kept awake and a fade
	/// begins.
	/// </summary>
	void Awake()
	{
		if (deletePrefs) 
			PlayerPrefs.DeleteAll();

		if (!i)
		{
			i = this;
			FacebookController.i.InitFacebook();
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GetComponent<Fading>().BeginFade(-1, 1);
	}

	public void onDestroyHelmet()
	{		
		flashBang.flash();
		helmetsCounter.updateHudView();
	}

	/// <summary>
	/// x the square lands on after a boost; addNewLine uses it for the boost landing line.
	/// </summary>
	float destinationPositionX;

	/// <summary>
	/// On an even line the square keeps its x; on an odd line it moves 3 units toward the centre
	/// onto an even-line x, and moving left lowers currentX. Example: odd index 3 at x 9 goes to 6,
	/// even index 2. Input stays off until endBoost.
	/// </summary>
	public void startBoost()
	{
		SocialManager.i.UpdateAchievements(AchievementEventType.USE_BOOST_X_TIMES, true, 1);
		MissionManager.i.UpdateCurrentMissions(MissionType.USE_BOOST_X_TIMES, 1);

		if (currentLine % 2 == 0) 
		{
			destinationPositionX = square.transform.position.x;
		}
		else
		{
			if (square.transform.position.x <= 0)
			{
				destinationPositionX = square.transform.position.x + 3;
			}
			else
			{
				destinationPositionX = square.transform.position.x - 3;
				currentX--;
			}
		}

		int boostDistance = skillsModel.getBoostDistance();

		InputController.i.isInputReceiver = false;
		boostToLine = boostDistance;

		square.startBoost(boostDistance, destinationPositionX);
		speedParticles.Play();
		flashBang.flash();

		cameraGameObject.GetComponent<Animation>().Play("boost_camera");
		cameraController.boostOn();

		AudioManager.i.PlaySoundWithDelay("boost", 0.2f, true);
	}

	/// <summary>
	/// Gives input back and lets updateSafePosition judge the landing brick as a restore point.
	/// </summary>
	public void endBoost()
	{
        InputController.i.isInputReceiver = true;
		AudioManager.i.StopSound("boost");

		square.endBoost();
		speedParticles.Stop();
		flashBang.flash();

		cameraGameObject.GetComponent<Animation>().Stop();
		cameraController.boostOff();

		updateSafePosition();
	}

	public void wearShield()
	{
		square.wearShield(helmetPrefab, shieldVisualModel.getCurrentItem());
	}

	/// <summary>
	/// The rush effect starts before the bricks are filled, so tryGeneratePickup returns diamonds.
	/// </summary>
	public void diamondRushPickedUp()
	{
		indicatorsController.ShowIndicator(IndicatorsController.IndicatorType.GoldRush);

		square.playMainCheckpointSound();

		DiamondRushModel.i.startEffect();

		generateDiamondsOnEveryEmptyBrick();
	}

	/// <summary>
	/// Fills every brick without a pickup from the current line through the last generated one,
	/// spikes included, and marks each with empty floating text. Lines generated while the rush
	/// lasts get diamonds through generatePickupsForLine.
	/// </summary>
	private void generateDiamondsOnEveryEmptyBrick()
	{
		for (int i = currentLine; i <= currentLine + linesAhead; i++)
		{
			Pickups[] pickups = lines[i].pickups;
			for (int j = 0; j < GameModel.BRICKS_PER_LINE; j++)
			{
				if (isBrick(i, j) && pickups[j] == Pickups.none)
				{
					lines[i].pickups[j] = tryGeneratePickup(i, j, true);
					showDiamondFloatingText(string.Empty, getBrickVector(i, j, diamondFloatingTextPrefab.transform.position.z));
				}
			}
		}
	}

    public void showBuyDiamondsPopup(int neededDiamonds, QuickBuy.Reason reason)
    {
        quickBuyGameObject.SetActive(true);
        quickBuyGameObject.GetComponent<QuickBuy>().show(neededDiamonds, reason);

        AudioManager.i.PlayOneShot("woosh");
    }

	/// <summary>
	/// Normal and Hard post positive scores to their leaderboard and App42. Time attack posts two
	/// main checkpoint times in milliseconds, and the App42 record in hundredths of a second, each
	/// only when above 0.
	/// </summary>
	public void postScoreToLeaderboard()
	{
		if (GameModel.isNormalGame())
		{
			int score = scoreModel.getScore();

			if (score > 0)
			{
				SocialManager.i.postLeaderboardScore(score, SocialManager.Leaderboards.Normal);
				App42Controller.i.saveUserScore(score, GameModel.GameMode.Normal);
			}
		}
		else if (GameModel.isHardGame())
		{
			int score = scoreModel.getScore();

			if (score > 0)
			{
				SocialManager.i.postLeaderboardScore(score, SocialManager.Leaderboards.Hard);
				App42Controller.i.saveUserScore(score, GameModel.GameMode.Hard);
			}
		}
		else if (GameModel.isTimeAttackGame())
		{
			int timeRecord = Mathf.FloorToInt(timeModel.getMainCheckpointTime(SocialManager.i.timeAttackLeaderboardLine) * 1000);
			int timeRecordExtended = Mathf.FloorToInt(timeModel.getMainCheckpointTime(SocialManager.i.timeAttackFirstLeaderboardLine) * 1000);

			if (timeRecordExtended > 0)
			{
				SocialManager.i.postLeaderboardScore(timeRecordExtended, SocialManager.Leaderboards.TimeAttack50);
			}
			if (timeRecord > 0)
			{
				SocialManager.i.postLeaderboardScore(timeRecord, SocialManager.Leaderboards.TimeAttack150);
			}

			int timeRecordAppWarp = Mathf.FloorToInt(timeModel.getTimeRecord(SocialManager.i.timeAttackLeaderboardLine)*100);
			if (timeRecordAppWarp > 0)
			{
				App42Controller.i.saveUserScore(timeRecordAppWarp, GameModel.GameMode.TimeAttack);
			}
		}
	}

	/// <summary>
	/// IronSource is told of every pause change; backgrounding the app during a run with input
	/// active also opens the pause screen.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
        IronSource.Agent.onApplicationPause(pauseStatus);
		if (pauseStatus && InputController.i.isInputReceiver && !isGamePaused() && isGameStarted())
        {
			gameOverController.showPause();
		}
	}
}
