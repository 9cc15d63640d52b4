using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The game world of "play_ds": GameController with the models beside it, the camera rig, the
	/// square and the lava, the run's HUD and input, and every prefab that the world instantiates,
	/// with the inspector data (levels, colour/brick/border sets, skills, characters, shields,
	/// trails).
	///
	/// Geometry: bricks sit 6 apart in x, lines 4 apart in y; a jump moves the square 3 sideways and
	/// 4 up at once, so every collider that the square meets is a trigger centred near its line and
	/// shorter than a line, and overlaps only the square standing on that same line.
	/// </summary>
	public static class World
	{
		static GameController game;

		public static void Build()
		{
			// ---- prefabs ----
			GameObject spikes = Prefab(SpikesObject<Spikes>("Spikes"));
			GameObject movingSpikes = SpikesObject<MovingSpikes>("MovingSpikes");
			Kit.Animation(movingSpikes, false, Kit.Anim("moving_spikes_hide", 0.15f, false, (0.15f, "onHidden")));
			Prefab(movingSpikes);

			GameObject floater = Prefab(Mover<Floater, FloaterCollider>("Floater", "floater", f => f.circleParticleSystem = Particles("CircleParticles", f.gameObject)));
			GameObject dragon = Prefab(Mover<Dragon, DragonCollider>("Dragon", "dragon", null));
			GameObject bat = Prefab(BatObject());
			GameObject crusher = Prefab(CrusherObject());
			GameObject cannon = Prefab(CannonObject(Prefab(CannonBallObject())));
			GameObject volcano = Prefab(VolcanoObject());

			Sprite[] diamondSprites = Kit.Sprites("diamond", 3);
			GameObject diamond = Kit.Obj("Diamond");
			GameObject diamondCollider = Kit.Obj("DiamondCollider", diamond, true, "diamond");
			Kit.Add<SpriteRenderer>(diamondCollider, r => r.sprite = diamondSprites[0]);
			Kit.Box(diamondCollider, 1.5f, 1.5f);
			Kit.Add<DiamondPickupController>(diamondCollider, d => d.acceleration = 20);
			// Diamonds left below the view go, as the other objects of a line do (a magnet would
			// otherwise pull every diamond the run has passed).
			Destroyer(diamond);
			Prefab(diamond);

			GameObject zoom = Pickup("Zoom", "eye", "cloud-away");
			GameObject bomb = Pickup("Bomb", "bomb_pickup", "bomb_pickup");
			GameObject magnet = Pickup("Magnet", "Untagged", "magnet_pickup");
			Kit.Add<MagnetController>(magnet);
			GameObject diamondRush = Pickup("DiamondRush", "Untagged", "diamond_rush_pickup");
			Kit.Add<DiamondRushController>(diamondRush);
			GameObject hat = Pickup("Hat", "hat_pickup", "hat_pickup");
			foreach (GameObject pickup in new[] { zoom, bomb, magnet, diamondRush, hat }) Prefab(pickup);

			GameObject scoreMark = Kit.Obj("ScoreMark");
			Kit.Add<TextMesh>(scoreMark, t => t.text = "0");
			Kit.Add<ScoreMark>(scoreMark);
			Destroyer(scoreMark);
			Prefab(scoreMark);

			GameObject highscoreLine = Kit.Obj("HighscoreLine");
			GameObject highscoreText = Kit.Obj("Text", highscoreLine);
			Kit.Add<HighscoreMark>(highscoreLine, h =>
			{
				h.textGameObject = highscoreText;
				h.textMesh = Kit.Add<TextMesh>(highscoreText, t => t.text = "BEST");
				h.lineGameObject = Kit.Obj("Line", highscoreLine);
				Kit.Add<LineRenderer>(h.lineGameObject);
			});
			Destroyer(highscoreLine);
			Prefab(highscoreLine);

			GameObject timeCheckpoint = Prefab(CheckpointObject("TimeCheckpoint", false));
			GameObject timeMainCheckpoint = Prefab(CheckpointObject("TimeMainCheckpoint", true));

			GameObject squareExplosion = Prefab(Effect("SquareExplosion"));
			GameObject bombExplosion = Prefab(Effect("BombExplosion"));
			GameObject floatingText = Kit.Obj("DiamondFloatingText");
			Kit.Add<TextMesh>(Kit.Obj("Text", floatingText));
			Destroyer(floatingText);
			Prefab(floatingText);
			GameObject nearMissSparkle = Kit.Obj("NearMissSparkle");
			Kit.Add<ParticleSystem>(nearMissSparkle);
			Prefab(nearMissSparkle);

			GameObject helmet = Prefab(HelmetObject());
			GameObject squareSprite = Prefab(SquareSpriteObject());
			GameObject[] trails = new GameObject[5];
			for (int i = 0; i < trails.Length; i++)
			{
				trails[i] = Kit.Obj("Trail" + i);
				Kit.Add<ParticleSystem>(trails[i], p => p.loop = i == 2);
				Kit.Add<TrailController>(trails[i]);
				Prefab(trails[i]);
			}

			GameObject[] bricks = { Prefab(BrickObject("Brick")), Prefab(BrickObject("StoneBrick")) };
			GameObject[] borders = { Prefab(BorderObject("Border")), Prefab(BorderObject("RockBorder")) };

			// ---- GameController and the models beside it (first, so that its Awake sets
			// GameController.i before InputController's Awake needs it) ----
			GameObject gameObject = Kit.Obj("GameController");
			game = Kit.Add<GameController>(gameObject);
			Kit.Add<Fading>(gameObject, f => f.fadeOutTexture = Kit.Texture("fade"));
			Kit.Add<ShieldModel>(gameObject, m => m.shieldCost = 50);
			DiamondsModel diamondsModel = Kit.Add<DiamondsModel>(gameObject);
			ScoreModel scoreModel = Kit.Add<ScoreModel>(gameObject);
			TimeModel timeModel = Kit.Add<TimeModel>(gameObject);
			SkillsModel skillsModel = Kit.Add<SkillsModel>(gameObject, Skills);
			CharactersModel charactersModel = Kit.Add<CharactersModel>(gameObject, Characters);
			ShieldVisualModel shieldVisualModel = Kit.Add<ShieldVisualModel>(gameObject, Shields);
			TrailsModel trailsModel = Kit.Add<TrailsModel>(gameObject, m => Trails(m, trails));
			SoundModel soundModel = Kit.Add<SoundModel>(gameObject);
			Kit.Add<GameModel>(gameObject);
			MagnetModel magnetModel = Kit.Add<MagnetModel>(gameObject);
			Kit.Add<DiamondRushModel>(gameObject);
			BoostModel boostModel = Kit.Add<BoostModel>(gameObject, m => { m.boostCost = 20; m.initialBoosts = 3; });
			Kit.Add<ColorsModel>(gameObject);

			// ---- the square and the lava ----
			GameObject squareObject = Kit.Obj("Square");
			SquareController square = Kit.Add<SquareController>(squareObject, s =>
			{
				s.gameController = game;
				s.charactersModel = charactersModel;
				s.trailsModel = trailsModel;
				s.squareSpritePrefab = squareSprite;
				s.boostSpeed = 30;
			});
			magnetModel.squareController = square;

			GameObject lavaObject = Kit.Obj("Lava");
			lavaObject.transform.position = new Vector3(0, -12, 0);
			square.lava = Kit.Add<Lava>(lavaObject, l => { l.gameController = game; l.squareController = square; l.maxLavaDistance = 8; l.speed = 1.5f; });
			// Floaters, dragons and bats that the lava reaches are destroyed.
			Kit.Box(Kit.Obj("LavaSurface", lavaObject, true, "destroyer"), 60, 10).offset = new Vector2(0, -5);
			for (int i = 0; i < 2; i++)
			{
				GameObject column = Kit.Obj("LavaColumn", lavaObject);
				column.transform.localPosition = new Vector3(-6 + 12 * i, 0, 0);
				Kit.Animation(column, true, Kit.Anim("lava_column", 2, true));
				Kit.Add<LavaColumn>(column);
			}

			// ---- the camera rig ----
			GameObject cameraObject = Kit.Obj("Main Camera", null, true, "MainCamera");
			cameraObject.transform.position = new Vector3(0, 5, -10);
			Camera camera = Kit.Add<Camera>(cameraObject, c => c.orthographicSize = 14);
			Kit.Add<CameraController>(cameraObject, c =>
			{
				c.skillsModel = skillsModel;
				c.dampTime = 0.15f;
				c.worldSize = 14;
				c.cameraSize = 14;
				// The eye pickup zooms out: the view shows more lines ahead for the zoom skill's time.
				c.zoomCameraSize = 20;
				c.zoomTime = 0.5f;
				c.shakeDuration = 0.3f;
				c.shakeStrength = 0.2f;
			});
			Kit.Animation(cameraObject, false, Kit.Anim("boost_camera", 0.5f, true));
			Kit.Add<Camera>(Kit.Obj("ScreenshotCamera", cameraObject), c => { c.orthographicSize = 14; c.enabled = false; });

			GameObject backgroundCameraObject = Kit.Obj("Background Camera");
			backgroundCameraObject.transform.position = new Vector3(0, 5, -20);
			Camera backgroundCamera = Kit.Add<Camera>(backgroundCameraObject, c => c.orthographicSize = 14);
			Kit.Add<BackgroundCamera>(backgroundCameraObject);
			Kit.Add<SyncCameraRotation>(backgroundCameraObject);

			// The UI camera draws the canvases, away from the world so that it sees none of it.
			GameObject uiCamera = Kit.Obj("UICamera");
			uiCamera.transform.position = new Vector3(0, -1000, -10);
			Kit.Add<Camera>(uiCamera);

			Material[] backgroundObjects = { Kit.Material("BackgroundObjects1"), Kit.Material("BackgroundObjects2"), Kit.Material("BackgroundObjects3") };
			GameObject background = Kit.Obj("Background");
			for (int i = 0; i < backgroundObjects.Length; i++)
			{
				GameObject quad = Kit.Obj("BackgroundQuad", background);
				quad.transform.localScale = new Vector3(6, 6, 1);
				Kit.Add<MeshRenderer>(quad, r => r.material = backgroundObjects[i]);
				Kit.Add<BackgroundQuad>(quad, q => q.bgCamera = backgroundCamera);
			}

			Kit.Add<EffectsController>(Kit.Obj("EffectsController"), e => e.nearMissSparklePrefab = nearMissSparkle);

			// ---- the run's HUD and input ----
			GameObject hud = Kit.UI("GameUI");

			GameObject controllers = Kit.UI("Controllers", hud);
			GameObject tapControllers = Kit.UI("TapControllers", controllers, false);
			Kit.Button("LeftTap", tapControllers);
			Kit.Button("RightTap", tapControllers);
			Kit.Add<InputController>(controllers, c =>
			{
				c.tapControllers = tapControllers;
				c.inputBufferSize = 2;
				c.maxSwipeTime = 0.5f;
				c.minSwipeDist = 50;
			});
			GameObject instructions = Kit.UI("Instructions", hud, false);
			GameObject tapInstructions = Kit.Image("TapInstructions", instructions).gameObject;
			GameObject swipeInstructions = Kit.Image("SwipeInstructions", instructions).gameObject;

			GameObject diamonds = Kit.UI("Diamonds", hud);
			GameObject scoreCounterContainer = Kit.UI("ScoreCounterContainer", hud, false);
			DiamondsController diamondsController = Kit.Add<DiamondsController>(diamonds, d =>
			{
				d.diamondsModel = diamondsModel;
				d.text = Kit.Text("DiamondsText", diamonds, "0");
				d.scoreCounterContainer = scoreCounterContainer;
				d.scoreIcon = Kit.Image("ScoreIcon", scoreCounterContainer).gameObject;
				d.timeIcon = Kit.Image("TimeIcon", scoreCounterContainer, false).gameObject;
				d.scoreCounter = Kit.Text("ScoreCounter", scoreCounterContainer, "0");
			});

			GameObject helmets = Kit.UI("HelmetsCounter", hud);
			HelmetsCounter helmetsCounter = Kit.Add<HelmetsCounter>(helmets, h =>
			{
				h.shieldModel = gameObject.GetComponent<ShieldModel>();
				h.hats = new Image[4];
				for (int i = 0; i < h.hats.Length; i++) h.hats[i] = Kit.Image("Hat" + (i + 1), helmets);
				h.activeColor = Color.white;
				h.inactiveColor = new Color(1, 1, 1, 0.3f);
			});

			GameObject indicators = Kit.UI("Indicators", hud);
			IndicatorsController indicatorsController = Kit.Add<IndicatorsController>(indicators, c =>
			{
				c.cloudIndicator = Indicator("CloudIndicator", indicators);
				c.diamondIndicator = Indicator("DiamondIndicator", indicators);
				c.magnetIndicator = Indicator("MagnetIndicator", indicators);
			});

			// The backpack: "item" k shows slot k with its item, -k hides it again.
			GameObject hand = Kit.UI("Hand", hud);
			Animator handAnimator = Kit.Animator(hand);
			Kit.Add<Hand>(hand, h =>
			{
				h.backpackSlots = new Image[2];
				for (int i = 1; i <= h.backpackSlots.Length; i++)
				{
					h.backpackSlots[i - 1] = Kit.Button("Slot" + i, hand).GetComponent<Image>();
					handAnimator.AddState("item", i, Kit.Anim("show_slot" + i, 0.3f)).AddState("item", -i, Kit.Anim("hide_slot" + i, 0.3f));
				}
				h.magnetSprite = Kit.Sprite("backpack_magnet");
				h.bombSprite = Kit.Sprite("backpack_bomb");
			});

			GameObject boost = Kit.Button("BoostButton", hud, false).gameObject;
			Kit.Animator(boost).AddState("hide", true, Kit.Anim("boost_button_hide", 0.3f, false, (0.3f, "onHideEnd")));
			BoostButton boostButton = Kit.Add<BoostButton>(boost, b =>
			{
				b.boostModel = boostModel;
				b.freeCaptionText = Kit.Text("FreeCaption", boost);
				b.freeCaption = b.freeCaptionText.gameObject;
				b.diamondsCaptionText = Kit.Text("DiamondsCaption", boost);
				b.diamondsCaption = b.diamondsCaptionText.gameObject;
				b.availableLine = 10;
			});
			GameObject boostCounter = Kit.UI("BoostCounter", boost);
			Kit.Add<BoostCounter>(boostCounter, c => { c.boostModel = boostModel; c.text = boostCounter.AddComponent<Text>(); });

			GameObject flash = Kit.Image("FlashBang", hud).gameObject;
			Kit.Add<CanvasGroup>(flash, g => g.alpha = 0);
			FlashBang flashBang = Kit.Add<FlashBang>(flash, f => f.speed = 2);

			Image cloudSaveIcon = Kit.Image("CloudSaveIcon", hud, false);

			// ---- GameController's inspector ----
			game.linesAhead = 6;
			game.devBuild = Environment.GetEnvironmentVariable("GAME_DEV_BUILD") == "true";
			game.gameWithoutGameOverPopup = 3;
			game.gamesTillAskForControlMethod = 3;
			game.square = square;
			game.boostButton = boostButton;
			game.diamondsController = diamondsController;
			game.helmetsCounter = helmetsCounter;
			game.indicatorsController = indicatorsController;
			game.shieldModel = gameObject.GetComponent<ShieldModel>();
			game.diamondsModel = diamondsModel;
			game.scoreModel = scoreModel;
			game.timeModel = timeModel;
			game.skillsModel = skillsModel;
			game.charactersModel = charactersModel;
			game.shieldVisualModel = shieldVisualModel;
			game.trailsModel = trailsModel;
			game.soundModel = soundModel;

			game.diamondPrefab = diamond;
			game.bombPrefab = bomb;
			game.bombExplosionPrefab = bombExplosion;
			game.zoomPrefab = zoom;
			game.magnetPrefab = magnet;
			game.diamondRushPrefab = diamondRush;
			game.hatPickup = hat;
			game.scoreMark = scoreMark;
			game.highscoreLine = highscoreLine;
			game.timeCheckpointLinePrefab = timeCheckpoint;
			game.timeMainCheckpointLinePrefab = timeMainCheckpoint;
			game.spikesPrefab = spikes;
			game.movingSpikesPrefab = movingSpikes;
			game.explosionParticlesPrefab = squareExplosion;
			game.diamondFloatingTextPrefab = floatingText;
			game.helmetPrefab = helmet;

			game.squareGameObject = squareObject;
			game.cameraGameObject = camera;
			game.controllers = controllers;
			game.instructionsGameObject = instructions;
			game.tapInstructionsGameObject = tapInstructions;
			game.swipeInstructionsGameObject = swipeInstructions;
			game.flashBang = flashBang;
			game.speedParticles = Particles("SpeedParticles", cameraObject);
			game.confettiParticles = Particles("ConfettiParticles", cameraObject);
			game.cloudSaveIcon = cloudSaveIcon;

			game.foregroundMaterial = Kit.Material("Foreground");
			game.maskedForegroundMaterial = Kit.Material("MaskedForeground");
			game.foregroundShadowMaterial = Kit.Material("ForegroundShadow");
			game.foregroundAccentMaterial = Kit.Material("ForegroundAccent");
			game.foregroundDetailsMaterial = Kit.Material("ForegroundDetails");
			game.backgroundMaterial = Kit.Material("Background");
			game.backgroundObjectsMaterial1 = backgroundObjects[0];
			game.backgroundObjectsMaterial2 = backgroundObjects[1];
			game.backgroundObjectsMaterial3 = backgroundObjects[2];
			game.diamondSprites = diamondSprites;

			game.brickSets = new[]
			{
				new GameController.BrickSet { bricks = new[] { bricks[0] } },
				new GameController.BrickSet { bricks = bricks },
			};
			game.borderSets = new[]
			{
				new GameController.BorderSet { borders = new[] { borders[0] } },
				new GameController.BorderSet { borders = borders },
			};
			game.colorSets = new[]
			{
				Colors(Palette(0x2B3A67, 0x3E5285, 0xF2F4F8, 0xB8C0D6, 0xFFC145, 0x5BC0EB), Palette(0x1E5162, 0x2E6E82, 0xF4F1E8, 0xBFD0C8, 0xFF8C42, 0x9BC53D)),
				Colors(Palette(0x4A2545, 0x6B3A64, 0xF6E8EA, 0xCBA9C4, 0xEF626C, 0x84DCCF), Palette(0x3B1F2B, 0x5A3142, 0xF3E9DC, 0xC9A99A, 0xDB5461, 0xFFD166)),
				Colors(Palette(0x1B1B1E, 0x33333A, 0xE4E4E4, 0x9E9EA6, 0xE94F37, 0xF6AE2D), Palette(0x2D0F0F, 0x4A1C1C, 0xF0D9C8, 0xB98C7A, 0xFF5E1A, 0xFFB400)),
			};
			game.levels = Levels(spikes, movingSpikes, floater, dragon, bat, crusher, cannon, volcano);

			game.iosStoreLink = "itms-apps://itunes.apple.com/app/id000000000";
			game.iosStoreUrl = "https://itunes.apple.com/app/id000000000";
			game.androidStoreLink = "market://details?id=com.example.jumpingsquare";
			game.androidStoreUrl = "https://play.google.com/store/apps/details?id=com.example.jumpingsquare";
		}

		public static void Link()
		{
			game.menuController = Kit.Find<GameMenuController>();
			game.mainMenuController = Kit.Find<MainMenuController>();
			game.gameOverController = Kit.Find<GameOverController>();
			game.shopController = Kit.Find<ShopController>();
			game.quickBuyGameObject = Kit.Find<QuickBuy>()?.gameObject;
			game.selectControlMethod = Kit.Find<SelectControlMethod>()?.gameObject;
		}

		// ---- inspector data ----

		/// <summary>
		/// Lines 0-29 bring spikes and floaters; 30-59 moving spikes, dragons and bats; 60-89
		/// crushers and cannons; 90-119 volcanoes; the last level (from line 120, and the whole of
		/// a hard run) has every hazard at its highest rate and the fastest lava. Zoom pickups show
		/// in every level (at least 20 lines apart).
		/// </summary>
		static GameController.LevelConfig[] Levels(GameObject spikes, GameObject movingSpikes, GameObject floater, GameObject dragon,
			GameObject bat, GameObject crusher, GameObject cannon, GameObject volcano)
		{
			GameController.LevelConfig[] levels =
			{
				new GameController.LevelConfig
				{
					duration = 30, colorSetIndex = 0, colorChangeFrequency = 10, brickSetIndex = 0, borderSetIndex = 0,
					spikesProbability = 0.08f, floaterPrefab = new[] { floater }, floaterProbability = 0.08f,
					lavaSpeed = 1.5f, zoomProbability = 0.05f, diamondValue = 1,
					cameraRotationMin = -0.01f, cameraRotationMax = 0.01f, cameraRotationSpeed = 0.5f,
				},
				new GameController.LevelConfig
				{
					duration = 30, colorSetIndex = 1, colorChangeFrequency = 10, brickSetIndex = 0, borderSetIndex = 0,
					spikesProbability = 0.1f, movingSpikesProbability = 0.08f, floaterPrefab = new[] { floater, dragon }, floaterProbability = 0.08f,
					batPrefab = bat, batsCount = 1, batProbability = 0.15f,
					lavaSpeed = 2, zoomProbability = 0.05f, diamondValue = 1,
					cameraRotationMin = -0.02f, cameraRotationMax = 0.02f, cameraRotationSpeed = 0.8f,
				},
				new GameController.LevelConfig
				{
					duration = 30, colorSetIndex = 2, colorChangeFrequency = 10, brickSetIndex = 1, borderSetIndex = 1,
					spikesProbability = 0.12f, movingSpikesProbability = 0.1f, floaterPrefab = new[] { floater, dragon }, floaterProbability = 0.06f,
					batPrefab = bat, batsCount = 2, batProbability = 0.1f,
					crusherBlockPrefab = crusher, crusherBlockProbability = 0.1f,
					cannonPrefab = cannon, cannonProbability = 0.1f, cannonSleepMin = 2, cannonSleepMax = 3,
					lavaSpeed = 2.2f, zoomProbability = 0.05f, diamondValue = 2,
					cameraRotationMin = -0.03f, cameraRotationMax = 0.03f, cameraRotationSpeed = 1,
				},
				new GameController.LevelConfig
				{
					duration = 30, colorSetIndex = 0, colorChangeFrequency = 8, brickSetIndex = 1, borderSetIndex = 1,
					spikesProbability = 0.12f, movingSpikesProbability = 0.1f, floaterPrefab = new[] { floater, dragon }, floaterProbability = 0.06f,
					batPrefab = bat, batsCount = 2, batProbability = 0.1f,
					crusherBlockPrefab = crusher, crusherBlockProbability = 0.06f,
					cannonPrefab = cannon, cannonProbability = 0.06f, cannonSleepMin = 2, cannonSleepMax = 3,
					volcanoPrefab = volcano, volcanoProbability = 0.12f, volcanoSleepMin = 3, volcanoSleepMax = 4,
					lavaSpeed = 2.5f, zoomProbability = 0.05f, diamondValue = 2,
					cameraRotationMin = -0.04f, cameraRotationMax = 0.04f, cameraRotationSpeed = 1.2f,
				},
				new GameController.LevelConfig
				{
					duration = 1000000, colorSetIndex = 2, colorChangeFrequency = 8, brickSetIndex = 1, borderSetIndex = 1,
					spikesProbability = 0.15f, movingSpikesProbability = 0.12f, floaterPrefab = new[] { floater, dragon }, floaterProbability = 0.08f,
					batPrefab = bat, batsCount = 2, batProbability = 0.1f,
					crusherBlockPrefab = crusher, crusherBlockProbability = 0.08f,
					cannonPrefab = cannon, cannonProbability = 0.08f, cannonSleepMin = 1.5f, cannonSleepMax = 2.5f,
					volcanoPrefab = volcano, volcanoProbability = 0.08f, volcanoSleepMin = 2.5f, volcanoSleepMax = 3.5f,
					lavaSpeed = 3, zoomProbability = 0.05f, diamondValue = 3,
					cameraRotationMin = -0.05f, cameraRotationMax = 0.05f, cameraRotationSpeed = 1.5f,
				},
			};
			foreach (GameController.LevelConfig level in levels)
			{
				level.spikesPrefab = spikes;
				level.movingSpikesPrefab = movingSpikes;
			}
			return levels;
		}

		static GameController.ColorSet Colors(params GameController.ColorPalette[] palettes) { return new GameController.ColorSet { colors = palettes }; }

		static GameController.ColorPalette Palette(int background, int backgroundObjects, int foreground, int shadow, int accent, int details)
		{
			return new GameController.ColorPalette
			{
				background = Rgb(background), backgroundObjects = Rgb(backgroundObjects), foreground = Rgb(foreground),
				foregroundShadow = Rgb(shadow), foregroundAccent = Rgb(accent), foregroundDetails = Rgb(details),
			};
		}

		static Color32 Rgb(int hex) { return new Color32((byte) (hex >> 16), (byte) (hex >> 8), (byte) hex, 255); }

		/// <summary>
		/// Levels 0-3 are earned (backpack 0-1), level 4 only with the power-up or premium. The
		/// cost of a level is the price of reaching it; the value is the skill's effect at it.
		/// Every skill starts at 0: shield and boost do nothing there, and the bomb, magnet,
		/// diamond rush and helmet pickups only appear from level 1 (SkillsModel).
		/// </summary>
		static void Skills(SkillsModel m)
		{
			m.powerUpCost = 150;
			m.boostDurationMinutes = 30;
			m.diamondProbability = 0.3f;
			m.bombProbability = 0.04f;
			m.magnetProbability = 0.04f;
			m.diamondRushProbability = 0.03f;
			m.helmetProbability = 0.04f;
			int[] costs = { 0, 150, 300, 600, 600 };
			m.shieldSkillDef = Skill("shield", "Helmets worn at the start of a run", costs, 0, 1, 2, 3, 4);
			m.boostSkillDef = Skill("boost", "Lines flown by the boost from the start", costs, 0, 20, 30, 40, 50);
			m.zoomSkillDef = Skill("zoom", "Seconds of the wide view", new[] { 0, 100, 250, 500, 500 }, 6, 8, 10, 12, 14);
			m.magnetSkillDef = Skill("magnet", "Seconds of the magnet", costs, 6, 6, 8, 10, 12);
			m.goldRushSkillDef = Skill("diamond_rush", "Seconds of the diamond rush", new[] { 0, 200, 400, 800, 800 }, 5, 5, 7, 9, 11);
			m.bombSkillDef = Skill("bomb", "Lines the bomb clears", costs, 10, 10, 14, 18, 22);
			m.backpackSkillDef = Skill("backpack", "Backpack slots", new[] { 0, 300, 300, 300, 300 }, 0, 1, 2, 2, 2);
		}

		static SkillsModel.SkillDef Skill(string name, string description, int[] costs, params float[] values)
		{
			SkillsModel.SkillLevelDef[] levels = new SkillsModel.SkillLevelDef[values.Length];
			for (int i = 0; i < levels.Length; i++) levels[i] = new SkillsModel.SkillLevelDef { cost = costs[i], value = values[i] };
			return new SkillsModel.SkillDef { name = name, description = description, levels = levels };
		}

		/// <summary>
		/// Ids 0-1 owned from the start (GameModel.initialCharactersCount); 2-5 bought with
		/// diamonds; 6 a reward (level up, gifts); 7-8 store only (cost 0, character packs); 9 the
		/// Galaxy Apps bonus.
		/// </summary>
		static void Characters(CharactersModel m)
		{
			string[] names = { "Cube", "Block", "Dice", "Crate", "Robot", "Ninja", "Astronaut", "Pirate", "Wizard", "Alien" };
			int[] costs = { 0, 0, 100, 200, 300, 500, 0, 0, 0, 0 };
			m.items = new CharactersModel.CharacterData[names.Length];
			for (int i = 0; i < names.Length; i++)
				m.items[i] = new CharactersModel.CharacterData { id = i, name = names[i], cost = costs[i], sprite = Kit.Sprite("character_" + i), rewardItem = i == 6 || i == 9, galaxyAppsExclusive = i == 9, lockView = Kit.Sprite("character_lock_" + i) };
			m.freeItems = new[] { 0, 1 };
			m.defaultItemId = 0;
		}

		/// <summary>Id 0 owned; 1-2 bought with diamonds; 3 a reward; 4 store only.</summary>
		static void Shields(ShieldVisualModel m)
		{
			string[] names = { "Helmet", "Knight", "Viking", "Crown", "Space" };
			int[] costs = { 0, 150, 300, 0, 0 };
			m.items = new ShieldVisualModel.ShieldData[names.Length];
			for (int i = 0; i < names.Length; i++)
				m.items[i] = new ShieldVisualModel.ShieldData { id = i, name = names[i], cost = costs[i], sprite = Kit.Sprite("shield_" + i), spriteChunk1 = Kit.Sprite("shield_chunk1_" + i), spriteChunk2 = Kit.Sprite("shield_chunk2_" + i), rewardItem = i == 3, lockView = Kit.Sprite("shield_lock_" + i) };
			m.freeItems = new[] { 0 };
			m.defaultItemId = 0;
		}

		/// <summary>Id 0 owned (GameModel.initialTrailsCount); 1-2 bought with diamonds; 3 a reward; 4 store only.</summary>
		static void Trails(TrailsModel m, GameObject[] prefabs)
		{
			string[] names = { "Dust", "Sparks", "Rainbow", "Stars", "Fire" };
			int[] costs = { 0, 100, 250, 0, 0 };
			m.items = new TrailsModel.TrailData[names.Length];
			for (int i = 0; i < names.Length; i++)
				m.items[i] = new TrailsModel.TrailData { id = i, name = names[i], cost = costs[i], sprite = Kit.Sprite("trail_" + i), prefab = prefabs[i], rewardItem = i == 3, lockView = Kit.Sprite("trail_lock_" + i) };
			m.freeItems = new[] { 0 };
			m.defaultItemId = 0;
		}

		// ---- prefabs ----

		static GameObject Prefab(GameObject go) { return Kit.Prefab(go); }

		/// <summary>Destroys its parent once it is 5 units below the camera's view.</summary>
		static void Destroyer(GameObject go) { Kit.Add<PlatformDestroyer>(Kit.Obj("PlatformDestroyer", go)); }

		static ParticleSystem Particles(string name, GameObject parent, bool active = true)
		{
			return Kit.Add<ParticleSystem>(Kit.Obj(name, parent, active));
		}

		static GameObject SpriteObject(string name, GameObject parent)
		{
			GameObject go = Kit.Obj(name, parent);
			Kit.Add<SpriteRenderer>(go, r => r.sprite = Kit.Sprite(name));
			return go;
		}

		static GameObject Effect(string name)
		{
			GameObject go = Kit.Obj(name);
			Kit.Add<ParticleSystem>(go);
			Destroyer(go);
			return go;
		}

		/// <summary>A brick: what the square lands on (it blinks, and the square's landing
		/// particles play).</summary>
		static GameObject BrickObject(string name)
		{
			GameObject brick = Kit.Obj(name, null, true, "brick");
			Kit.Box(brick, 4, 1);
			Kit.Add<BrickController>(brick, b => b.anim = Kit.Animation(brick, false, Kit.Anim("blink", 0.3f)));
			Destroyer(brick);
			return brick;
		}

		/// <summary>
		/// A wall at the side of a line, placed 20 units beyond the outermost brick (at most 23.6 /
		/// 24.2 from the centre): 22 wide, its inner edge 9 units beyond that brick. Floaters and
		/// dragons turn at it, cannonballs burst on it, and the square that jumps into it explodes.
		/// Lower than a line, so that nothing on the next line meets it.
		/// </summary>
		static GameObject BorderObject(string name)
		{
			GameObject border = Kit.Obj(name, null, true, "border");
			Kit.Box(border, 22, 2.8f);
			Destroyer(border);
			return border;
		}

		static GameObject SpikesObject<T>(string name) where T : Spikes
		{
			GameObject go = Kit.Obj(name, null, true, "spikes");
			SpikesParts<T>(go);
			Kit.Box(go, 4, 1).offset = new Vector2(0, 0.5f);
			Destroyer(go);
			return go;
		}

		static T SpikesParts<T>(GameObject go) where T : Spikes
		{
			return Kit.Add<T>(go, s =>
			{
				s.spriteGameObject = SpriteObject("Sprite", go);
				s.particlesGameObject = Kit.Obj("DestroyParticles", go, false);
				s.destroyParticleSystem = Kit.Add<ParticleSystem>(s.particlesGameObject);
			});
		}

		/// <summary>
		/// A floater or dragon, 1.5 above its line: its own box counts near misses with the square;
		/// the child "Collider" (tagged) kills and turns at the borders.
		/// </summary>
		static GameObject Mover<T, C>(string name, string tag, Action<T> init) where T : Spikes where C : MonoBehaviour
		{
			GameObject go = Kit.Obj(name);
			T mover = SpikesParts<T>(go);
			init?.Invoke(mover);
			Kit.Box(go, 6, 3);
			GameObject collider = Kit.Obj("Collider", go, true, tag);
			Kit.Add<C>(collider);
			Kit.Box(collider, 1.6f, 1.6f).offset = new Vector2(0, -0.5f);
			Destroyer(go);
			return go;
		}

		static GameObject BatObject()
		{
			GameObject go = Kit.Obj("Bat");
			SpikesParts<Bat>(go).speed = 4;
			go.GetComponent<Bat>().rangeY = 2;
			GameObject collider = Kit.Obj("Collider", go, true, "bat");
			Kit.Add<BatCollider>(collider);
			Kit.Box(collider, 1.5f, 1.5f);
			Destroyer(go);
			return go;
		}

		/// <summary>
		/// Two blocks, 1 above the line, that wait beside the borders, shake, slide together across
		/// the whole line (blocks 23 wide: closed they leave 1.1 in the middle, less than the
		/// square), stay and slide back. The middle box counts near misses while they close.
		/// </summary>
		static GameObject CrusherObject()
		{
			GameObject go = Kit.Obj("CrusherBlock", null, true, "crusher blocks");
			CrusherBlock crusher = Kit.Add<CrusherBlock>(go, c =>
			{
				c.sleepTime = 3;
				c.deepSleepTime = 2;
				c.crushedTime = 0.5f;
				c.crushSpeed = 40;
				c.backSpeed = 10;
				c.shakeStrength = 0.2f;
				c.particles = Particles("CrushParticles", go);
			});
			foreach (string side in new[] { "Left", "Right" })
			{
				GameObject block = Kit.Obj(side + "Block", go, true, "crusher");
				Kit.Box(block, 23, 2);
				GameObject alive = SpriteObject("Alive" + side, block);
				GameObject destroyed = Kit.Obj("Destroyed" + side, block, false);
				ParticleSystem particles = Kit.Add<ParticleSystem>(destroyed);
				if (side == "Left")
				{
					crusher.leftBlock = block;
					crusher.aliveLeft = alive;
					crusher.destroyedLeft = destroyed;
					crusher.destroyedSpikesLeftParticleSystem = particles;
					Kit.Add<CrusherBlockRenderer>(alive, r => r.crusherBlock = crusher);
				}
				else
				{
					crusher.rightBlock = block;
					crusher.aliveRight = alive;
					crusher.destroyedRight = destroyed;
					crusher.destroyedSpikesRightParticleSystem = particles;
				}
			}
			GameObject mission = Kit.Obj("MissionCollider", go);
			Kit.Box(mission, 40, 2);
			Kit.Add<CrusherColliderHelper>(mission, h => h.crusherBlock = crusher);
			Destroyer(go);
			return go;
		}

		/// <summary>A ball 1 above the line: its own box counts near misses; the child "Collider"
		/// (tagged) kills and bursts on a border.</summary>
		static GameObject CannonBallObject()
		{
			GameObject go = Kit.Obj("CannonBall");
			Kit.Animator(go).AddState("explode", true, Kit.Anim("cannonball_explode", 0.5f));
			Kit.Box(go, 4, 2);
			GameObject collider = Kit.Obj("Collider", go, true, "cannonball");
			Kit.Add<CannonBallCollider>(collider);
			BoxCollider2D box = Kit.Box(collider, 1, 1);
			Kit.Add<CannonBall>(go, c => { c.speed = 8; c.boxCollider = box; });
			SpriteObject("Sprite", go);
			Destroyer(go);
			return go;
		}

		/// <summary>A cannon outside the passage; its "shoot" clip fires the ball.</summary>
		static GameObject CannonObject(GameObject cannonBall)
		{
			GameObject go = Kit.Obj("Cannon", null, true, "cannon");
			Kit.Animator(go).AddState("shoot", true, Kit.Anim("cannon_shoot", 0.4f, false, (0.2f, "shoot")));
			Kit.Add<Cannon>(go, c =>
			{
				c.cannonBallPrefab = cannonBall;
				c.sleepTime = 2;
				c.cannonSpriteGameObject = SpriteObject("CannonSprite", go);
				c.destroyedParticleGameObject = Kit.Obj("DestroyedParticles", go, false);
				c.destroyedParticles = Kit.Add<ParticleSystem>(c.destroyedParticleGameObject);
				c.shootParticles = Particles("ShootParticles", go);
			});
			Destroyer(go);
			return go;
		}

		/// <summary>
		/// A volcano at the inner edge of a border, 0.7 above the line. Its lava flow reaches 14
		/// units into the passage when an eruption ends and shrinks to nothing over the sleep time
		/// (the lava scaler's x scale); the flow (tagged) harms once per eruption.
		/// </summary>
		static GameObject VolcanoObject()
		{
			GameObject go = Kit.Obj("Volcano");
			Kit.Animator(go).AddState("erupt", true, Kit.Anim("volcano_erupt", 1, false, (0f, "playEruptSound")));
			GameObject scaler = Kit.Obj("LavaScaler", go);
			GameObject flow = Kit.Obj("LavaFlow", scaler, true, "volcano");
			BoxCollider2D box = Kit.Box(flow, 14, 1.2f);
			box.offset = new Vector2(7, 0);
			Kit.Add<Volcano>(go, v =>
			{
				v.sleepTime = 3;
				v.eruptTime = 1;
				v.spriteGameObject = SpriteObject("Sprite", go);
				v.destroyedParticleGameObject = Kit.Obj("DestroyedParticles", go, false);
				v.destroyedParticles = Kit.Add<ParticleSystem>(v.destroyedParticleGameObject);
				v.eruptParticles = Particles("EruptParticles", go);
				v.lavaScalerGameObject = scaler;
				v.boxCollider = box;
			});
			Destroyer(go);
			return go;
		}

		/// <summary>A pickup on a brick; picking it up plays its clip.</summary>
		static GameObject Pickup(string name, string tag, string clip)
		{
			GameObject go = Kit.Obj(name, null, true, tag);
			Kit.Box(go, 1.5f, 1.5f);
			Kit.Animation(go, false, Kit.Anim(clip, 0.5f));
			Destroyer(go);
			return go;
		}

		static GameObject CheckpointObject(string name, bool main)
		{
			GameObject go = Kit.Obj(name);
			GameObject text = Kit.Obj("Text", go);
			Kit.Add<TextMesh>(text);
			GameObject line = Kit.Obj("Line", go);
			Kit.Add<LineRenderer>(line);
			Kit.Add<TimeCheckpoint>(go, c =>
			{
				c.textGameObject = text;
				c.lineGameObject = line;
				if (main) c.particles = Particles("Particles", go);
			});
			Destroyer(go);
			return go;
		}

		static GameObject HelmetObject()
		{
			GameObject go = Kit.Obj("Helmet");
			GameObject sprite = Kit.Obj("SpriteContainer", go);
			GameObject fragments = Kit.Obj("Fragments", go, false);
			GameObject left = Kit.Obj("FragmentLeft", fragments);
			GameObject right = Kit.Obj("FragmentRight", fragments);
			Kit.Add<Rigidbody2D>(left);
			Kit.Add<Rigidbody2D>(right);
			Kit.Add<HelmetController>(go, h =>
			{
				h.spriteContainer = sprite;
				h.fragmentsContainer = fragments;
				h.fragmentLeft = left;
				h.fragmentRight = right;
				h.shieldImage = Kit.Add<SpriteRenderer>(Kit.Obj("Shield", sprite));
				h.shieldChunk1Image = Kit.Add<SpriteRenderer>(left);
				h.shieldChunk2Image = Kit.Add<SpriteRenderer>(right);
			});
			return go;
		}

		/// <summary>
		/// The player's square (tag "Player"): a trigger box of 1.5 at its brick (the controller
		/// puts it 0.1 below the line). The rigidbody has no gravity until the square falls. The
		/// jump clips are short, so that moving spikes (hidden in 0.15 s from the line before
		/// theirs) are gone when it lands on them; idle is what lets it move.
		/// </summary>
		static GameObject SquareSpriteObject()
		{
			GameObject go = Kit.Obj("SquareSprite", null, true, "Player");
			SquareSprite square = Kit.Add<SquareSprite>(go);
			square.spriteRenderer = Kit.Add<SpriteRenderer>(go);
			Kit.Add<Rigidbody2D>(go, r => r.gravityScale = 0);
			Kit.Box(go, 1.5f, 1.5f);
			Kit.Animation(go, false, Kit.Anim("idle", 1, true), Kit.Anim("jump_left", 0.2f), Kit.Anim("jump_right", 0.2f), Kit.Anim("born", 0.5f));
			square.boostAnimGameObject = Kit.Obj("BoostAnim", go, false);
			square.particlesGameObjects = new[] { Particles("LandingParticles", go).gameObject };
			square.trailContainerGameObject = Kit.Obj("TrailContainer", go);
			square.helmetContainerGameObject = Kit.Obj("HelmetContainer", go);
			square.magnetParticles = Particles("MagnetParticles", go);
			GameObject cloud = Kit.Obj("Cloud", go);
			square.cloudEffect = Kit.Add<CloudEffect>(cloud, c =>
			{
				c.anim = Kit.Animation(cloud, false, Kit.Anim("cloud", 0.5f), Kit.Anim("cloud-away", 0.5f));
				c.container = Kit.Obj("CloudContainer", cloud, false);
			});
			square.minJumpPitch = 1;
			square.maxJumpPitch = 1.3f;
			square.jumpPitchGain = 0.05f;
			square.jumpPitchResetTime = 0.5f;
			return go;
		}

		/// <summary>A HUD indicator: shown, then blinking ("hide" true) for the last seconds.</summary>
		static GameObject Indicator(string name, GameObject parent)
		{
			GameObject go = Kit.Image(name, parent).gameObject;
			Kit.Animator(go).AddState("hide", false, Kit.Anim(name + "_show", 0.3f)).AddState("hide", true, Kit.Anim(name + "_blink", 0.5f, true));
			return go;
		}
	}
}
