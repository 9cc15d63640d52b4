/*
 * Builds the UI of the run flow as objects and components, then wires it to the world's
 * controllers and models. Build creates the menus under one canvas and keeps the pieces Link needs
 * in static fields. Link writes through those fields, so it must run after Build; it finds the
 * other end of each reference with Kit.Find and fills it in. Several popups are an Animator whose
 * clips carry Kit.Active events: an inactive panel is switched on when showing and off when
 * hiding, and ShowHide and Panels build those clips. The tutorial's steps are made in Build, and
 * Link attaches two of them to buttons that live in other screens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The menus of the run flow in "play_ds": the main menu (GameMenu, deactivated by GameController
	/// once a run starts), the settings bar and settings popup, the control method and quick-buy
	/// popups, the game over screens (continue, stats, pause, rate us), the cloud save popup, the
	/// tutorial overlay, the dev console and the screenshot overlay. A popup's panel is switched on and
	/// off by its Animator's clips (Kit.Active); the clips end with the events the code waits for.
	/// </summary>
	public static class Menus
	{
		/// <summary>
		/// Filled by Build and its builders and read by Link, so calling Link before Build fails on
		/// a null field. A second Build overwrites them with the new objects.
		/// </summary>
		static GameMenuController gameMenu;
		static MainMenuController mainMenu;
		static GameOverController gameOver;
		static ContinueGameController continueGame;
		static NormalStatsController normalStats;
		static TimeStatsController timeStats;
		/// <summary>
		/// Set in BuildSettingsView; Link gives both the world's SoundModel.
		/// </summary>
		static SoundButton soundButton;
		static MusicButton musicButton;
		static Screenshot screenshot;
		static TutorialManager tutorial;
		/// <summary>
		/// Set by BuildMainMenu and read by BuildTutorial, which looks up the menu's buttons among
		/// its children. The main menu must therefore be built before the tutorial.
		/// </summary>
		static GameObject menuPanel;

		public static void Build()
		{
			// Back to front: the main menu, the game over screens, then the popups over them.
			GameObject canvas = Kit.UI("MenuCanvas");
			// Made first under the canvas, so it sits behind every popup created after it. This
			// holds for the main menu and tutorial too, which are built later but inside it.
			GameObject menuObject = Kit.UI("GameMenu", canvas);
			gameMenu = menuObject.AddComponent<GameMenuController>();
			// Also fills gameOver, continueGame, normalStats, timeStats and screenshot, which the
			// settings wiring below and Link depend on.
			Popup pausePopup = BuildGameOver(canvas);

			SettingsController settings = BuildSettings(canvas);
			SelectControlMethod selectControlMethod = BuildSelectControlMethod(canvas);
			// Built after the control-method popup, which it receives, and before the main menu,
			// which looks up its NotificationsButton.
			SettingsViewController settingsView = BuildSettingsView(canvas, selectControlMethod);
			settings.settingsViewController = settingsView;
			settings.pausePopup = pausePopup;
			settings.gameOverController = gameOver;
			// Settings and game over point at each other, so both must exist before either link is
			// set.
			gameOver.settingsController = settings;
			settingsView.menuController = gameMenu;
			BuildQuickBuy(canvas);
			gameMenu.loadSaveView = BuildLoadSaveFromCloud(canvas);
			BuildConsole(canvas);
			// On a root object of its own, outside the canvas.
			Kit.Obj("FPSDisplay").AddComponent<FPSDisplay>();

			// Built late, once the settings view exists; the tutorial after it reads the menuPanel
			// this call sets.
			mainMenu = BuildMainMenu(menuObject, settingsView);
			gameMenu.mainMenuController = mainMenu;
			gameMenu.settingsController = settings;
			tutorial = BuildTutorial(menuObject);
		}

		/// <summary>
		/// Kit.Find returns null when no such object is loaded, so a missing counterpart leaves its
		/// field null rather than throwing.
		/// </summary>
		public static void Link()
		{
			GameController gameController = Kit.Find<GameController>();
			ScoreModel scoreModel = Kit.Find<ScoreModel>();
			SoundModel soundModel = Kit.Find<SoundModel>();

			gameMenu.gameController = gameController;
			gameMenu.customizeCharacterController = Kit.Find<CustomizeCharacterController>();
			gameMenu.skillsController = Kit.Find<SkillsController>();
			gameMenu.shopController = Kit.Find<ShopController>();
			gameMenu.missionViewController = Kit.Find<MissionView>();

			mainMenu.gameController = gameController;
			mainMenu.gameMenuController = gameMenu;
			mainMenu.customizeCharacterController = Kit.Find<CustomizeCharacterController>();
			mainMenu.giftRewardController = Kit.Find<GiftRewardController>();
			mainMenu.giftController = Kit.Find<GiftController>();
			mainMenu.charactersModel = Kit.Find<CharactersModel>();
			mainMenu.shieldVisualModel = Kit.Find<ShieldVisualModel>();
			mainMenu.skillsModel = Kit.Find<SkillsModel>();
			mainMenu.diamondsModel = Kit.Find<DiamondsModel>();
			mainMenu.specialOfferController = Kit.Find<SpecialOfferController>();
			mainMenu.leaderboardFriendView = Kit.Find<LeaderboardFriendView>();

			gameOver.gameController = gameController;
			gameOver.adsController = Kit.Find<AdsController>();
			gameOver.scoreModel = scoreModel;
			// The mission previews of the pause popup (Screens puts them under PausePopup).
			gameOver.missions = Kit.FindAll<MissionSlotPreview>().ToArray();
			continueGame.gameController = gameController;
			normalStats.scoreModel = scoreModel;
			timeStats.gameController = gameController;
			timeStats.scoreModel = scoreModel;
			timeStats.timeModel = Kit.Find<TimeModel>();

			soundButton.soundModel = soundModel;
			musicButton.soundModel = soundModel;

			// The cameras of the world: the game, the background, the score overlay, the UI.
			screenshot.mainCamera = gameController != null ? gameController.cameraGameObject : null;
			// The null-conditional leaves a camera field null when its object is not in the loaded
			// scenes.
			screenshot.backgroundCamera = Kit.Find<BackgroundCamera>()?.GetComponent<Camera>();
			screenshot.screenshotCamera = Kit.FindObj("ScreenshotCamera")?.GetComponent<Camera>();
			screenshot.uiCamera = Kit.FindObj("UICamera")?.GetComponent<Camera>();

			// The tutorial steps in the screens: the shield's upgrade button, the first claim button.
			SkillButtonController shieldSkill = Kit.FindAll<SkillButtonController>().FirstOrDefault(s => s.skill == SkillsModel.Skills.Shield);
			// Step(id) throws if no step has the id; both ids are among the steps BuildTutorial
			// creates. Point replaces the step's empty element with the found button and records
			// that button's parent.
			if (shieldSkill != null) Point(Step(TutorialManager.TUTORIAL_SHOW_UPGRADE_SKILL_BUTTON), shieldSkill.upgradeButton.transform);
			MissionSlot missionSlot = Kit.Find<MissionSlot>();
			if (missionSlot != null) Point(Step(TutorialManager.TUTORIAL_SHOW_CLAIM_BUTTON), missionSlot.rewardButton.transform);
		}

		// ---- main menu ----

		static MainMenuController BuildMainMenu(GameObject parent, SettingsViewController settingsView)
		{
			// The Animator and ClipObjects are added by hand on the menu object itself, which is
			// what Kit.Animated would do on a new object. ClipObjects lets the clips below switch
			// the panel.
			GameObject go = Kit.UI("MainMenu", parent);
			MainMenuController menu = go.AddComponent<MainMenuController>();
			Animator animator = Kit.Animator(go);
			go.AddComponent<ClipObjects>();
			menu.animator = animator;
			menu.colorPositive = new Color(0.3f, 0.85f, 0.3f);
			menu.colorNegative = new Color(0.9f, 0.25f, 0.2f);
			menu.hardModeUnlockProgressFormat = "{0}/{1}";
			menu.timeAttackUnlockProgressFormat = "{0}s";

			// What the menu shows: hidden until it shows, and again once it has hidden.
			GameObject panel = Kit.UI("MainMenuPanel", go, false);
			// Kept for BuildTutorial, whose steps point at this panel's buttons.
			menuPanel = panel;
			menu.currentCharacterImage = Kit.Image("Character", panel);
			menu.currentShieldImage = Kit.Image("Shield", panel);

			// A button with no field is reached only by its GameObject name.
			Kit.Button("PlayButton", panel);
			// Each mode starts as its locked group with the unlocked button off; the unlock clips'
			// switch events change them over.
			menu.hardModeButtonUnlocked = Kit.Button("HardModeButton", panel, false).gameObject;
			menu.hardModeButtonLocked = Kit.UI("HardModeLocked", panel);
			menu.hardModeLockedButton = Kit.Button("HardModeLockedButton", menu.hardModeButtonLocked);
			menu.hardModeButtonProgress = Kit.Text("HardModeProgress", menu.hardModeButtonLocked);
			menu.hardModeButtonLine1 = Kit.Text("HardModeLine1", menu.hardModeButtonLocked);
			menu.hardModeButtonLine2 = Kit.Text("HardModeLine2", menu.hardModeButtonLocked);
			menu.hardModeButtonProgressBar = Kit.Image("HardModeProgressBar", menu.hardModeButtonLocked);
			menu.timeAttackButtonUnlocked = Kit.Button("TimeAttackButton", panel, false).gameObject;
			menu.timeAttackButtonLocked = Kit.UI("TimeAttackLocked", panel);
			menu.timeAttackLockedButton = Kit.Button("TimeAttackLockedButton", menu.timeAttackButtonLocked);
			menu.timeAttackButtonProgress = Kit.Text("TimeAttackProgress", menu.timeAttackButtonLocked);
			menu.timeAttackButtonLine1 = Kit.Text("TimeAttackLine1", menu.timeAttackButtonLocked);
			menu.timeAttackButtonLine2 = Kit.Text("TimeAttackLine2", menu.timeAttackButtonLocked);
			menu.timeAttackButtonProgressBar = Kit.Image("TimeAttackProgressBar", menu.timeAttackButtonLocked);

			// Each badge sits inside its button, starts hidden, and carries a count text named
			// after it.
			menu.customizeMark = Badge("CustomizeMark", Kit.Button("CustomizeButton", panel).gameObject, "CustomizeCount");
			menu.upgradeMark = Badge("UpgradeMark", Kit.Button("SkillsButton", panel).gameObject, "UpgradeCount");
			menu.missionMark = Badge("MissionMark", Kit.Button("MissionsButton", panel).gameObject, "MissionCount");
			menu.storeMark = Badge("StoreMark", Kit.Button("ShopButton", panel).gameObject, "StoreCount");
			Kit.Button("FriendsButton", panel);

			// The unlock overlay has its own Animator, separate from the menu's, with its panel
			// hidden until the clip for unlock_mode_show switches it on.
			GameObject unlock = Kit.Animated("ModeUnlock", go, out Animator unlockAnimator);
			GameObject unlockPanel = Kit.UI("ModeUnlockPanel", unlock, false);
			menu.modeUnlockController = Kit.Add<ModeUnlockController>(unlock, c =>
			{
				c.animator = unlockAnimator;
				c.text = Kit.Text("ModeUnlockText", unlockPanel);
			});
			Kit.Button("ModeUnlockSkipButton", unlockPanel);
			ShowHide(unlockAnimator, "unlock_mode_show", "mode_unlock", unlockPanel);

			GameObject dialog = Kit.UI("LocalNotificationsDialog", go, false);
			// The true includes inactive children, which is needed here because the settings panel
			// starts switched off.
			Kit.Add<LocalNotificationsDialog>(dialog, d => d.notificationsButton = settingsView.GetComponentInChildren<NotificationsButton>(true));
			Kit.Button("NotificationsYesButton", dialog);
			Kit.Button("NotificationsNoButton", dialog);

			// The menu takes clicks once it has shown, and again once a mode's unlock has played.
			// (An unlock set while showing takes the show's place: it shows the menu too.)
			animator.AddState("show", true, Kit.Active(Kit.Anim("main_menu_show", 0.5f, false, (0.5f, "unblockInput")), 0, panel, true));
			// The hide clip switches the panel off only at its last moment, 0.3 s, so the panel
			// stays visible while hiding.
			animator.AddState("show", false, Kit.Active(Kit.Anim("main_menu_hide", 0.3f), 0.3f, panel, false));
			// Each unlock clip switches the panel on at 0 and unblocks input only at its end, 1 s.
			// This is why an unlock can stand in for the show.
			animator.AddState("unlock_hard_mode", true, Kit.Active(Kit.Anim("unlock_hard_mode", 1, false,
				(0.3f, "playUnlockSound"), (0.3f, "hardModeButtonSwitch"), (1, "unblockInput")), 0, panel, true));
			animator.AddState("unlock_time_attack", true, Kit.Active(Kit.Anim("unlock_time_attack", 1, false,
				(0.3f, "playUnlockSound"), (0.3f, "timeAttackButtonSwitch"), (1, "unblockInput")), 0, panel, true));
			animator.AddState("show_notifications_dialog", true, Kit.Active(Kit.Anim("notifications_dialog_show", 0.3f), 0, dialog, true));
			animator.AddState("show_notifications_dialog", false, Kit.Active(Kit.Anim("notifications_dialog_hide", 0.3f), 0.3f, dialog, false));
			return menu;
		}

		/// <summary>A notification badge on a button: hidden until the menu marks it.</summary>
		static GameObject Badge(string name, GameObject button, string countName)
		{
			// Made inactive, so the badge shows only once something switches it on.
			GameObject mark = Kit.Image(name, button, false).gameObject;
			Kit.Add<NotificationIconController>(mark, n => n.notificationCounter = Kit.Text(countName, mark));
			return mark;
		}

		// ---- settings ----

		static SettingsController BuildSettings(GameObject parent)
		{
			GameObject go = Kit.UI("Settings", parent);
			// This Animator gets no states and no ClipObjects, so no clip of it switches any
			// object.
			Kit.Animator(go);
			Kit.Button("SettingsButton", go);
			GameObject consoleButton = Kit.Button("ConsoleButton", go).gameObject;
			Kit.Text("ConsoleCaption", consoleButton, "Console");
			// The console button is kept on the controller so it can be shown or hidden from
			// there.
			return Kit.Add<SettingsController>(go, s => s.consoleButton = consoleButton);
		}

		static SettingsViewController BuildSettingsView(GameObject parent, SelectControlMethod selectControlMethod)
		{
			// Kit.Animated gives the view an Animator and a ClipObjects. The shadow and panel
			// start inactive and are switched by the show and hide clips below.
			GameObject go = Kit.Animated("SettingsView", parent, out Animator animator);
			GameObject shadow = Kit.Image("PopupShadow", go, false).gameObject;
			GameObject panel = Kit.UI("SettingsPanel", go, false);

			// Kit.Button adds the Image before the Button, so GetComponent finds the image the
			// sound button swaps sprites on.
			Image soundImage = Kit.Button("SoundButton", panel).GetComponent<Image>();
			soundButton = Kit.Add<SoundButton>(soundImage.gameObject, b =>
			{
				b.image = soundImage;
				b.soundOnSprite = Kit.Sprite("sound_on");
				b.soundMuteSprite = Kit.Sprite("sound_off");
			});
			Image musicImage = Kit.Button("MusicButton", panel).GetComponent<Image>();
			musicButton = Kit.Add<MusicButton>(musicImage.gameObject, b =>
			{
				b.image = musicImage;
				b.musicOnSprite = Kit.Sprite("music_on");
				b.musicMuteSprite = Kit.Sprite("music_off");
			});
			Image notificationsImage = Kit.Button("NotificationsButton", panel).GetComponent<Image>();
			Kit.Add<NotificationsButton>(notificationsImage.gameObject, b =>
			{
				b.image = notificationsImage;
				b.onSprite = Kit.Sprite("notifications_on");
				b.offSprite = Kit.Sprite("notifications_off");
			});
			Kit.Button("ControlMethodButton", panel);
			Image gameCenterImage = Kit.Button("GameCenterButton", panel).GetComponent<Image>();
			Kit.Button("LeaderboardsButton", panel);
			Kit.Button("AchievementsButton", panel);

			// The init runs right after AddComponent. RestoreButton is therefore created here,
			// after the panel's other buttons.
			SettingsViewController view = Kit.Add<SettingsViewController>(go, v =>
			{
				v.selectControlMethod = selectControlMethod;
				v.popupShadow = shadow;
				v.gameCenterButton = gameCenterImage.gameObject;
				v.restoreButton = Kit.Button("RestoreButton", panel).gameObject;
				v.gameCenterButtonShadow = gameCenterImage.gameObject.AddComponent<Shadow>();
				v.gameCenterButtonImage = gameCenterImage;
				v.logoutButtonColor = new Color(0.6f, 0.6f, 0.6f);
				v.logoutShadowColor = new Color(0.3f, 0.3f, 0.3f, 0.5f);
				v.loginShadowColor = new Color(0.1f, 0.4f, 0.1f, 0.5f);
			});
			// Gives the clips settings_view_show and settings_view_hide, chosen by the bool show.
			ShowHide(animator, "show", "settings_view", panel);
			return view;
		}

		static SelectControlMethod BuildSelectControlMethod(GameObject parent)
		{
			// Starts inactive and gets no show state; only its hide clip carries events.
			GameObject go = Kit.UI("SelectControlMethod", parent, false);
			Animator animator = Kit.Animator(go);
			SelectControlMethod select = Kit.Add<SelectControlMethod>(go, s => s.settingsCaption = Kit.UI("SelectControlMethodCaption", go, false));
			Kit.Button("TapButton", go);
			Kit.Button("SwipeButton", go);
			// Hidden: the listeners first (settings opens again), then the popup goes and the game goes on.
			animator.AddState("hide", true, Kit.Anim("select_control_method_hide", 0.3f, false, (0.3f, "onHideHandler"), (0.3f, "onHide")));
			return select;
		}

		static void BuildQuickBuy(GameObject parent)
		{
			GameObject go = Kit.UI("QuickBuy", parent, false);
			Animator animator = Kit.Animator(go);
			// Four buttons, Pack0 to Pack3, each starting inactive; index i of the array is Packi.
			GameObject[] packs = Enumerable.Range(0, 4).Select(i => Kit.Button("Pack" + i, go, false).gameObject).ToArray();
			Kit.Add<QuickBuy>(go, q =>
			{
				q.pack0 = packs[0];
				q.pack1 = packs[1];
				q.pack2 = packs[2];
				q.pack3 = packs[3];
				q.pack0Price = Kit.Text("Pack0Price", packs[0]);
				q.pack1Price = Kit.Text("Pack1Price", packs[1]);
				q.pack2Price = Kit.Text("Pack2Price", packs[2]);
				q.pack3Price = Kit.Text("Pack3Price", packs[3]);
				// The fifth price label sits on the popup itself rather than inside one of the
				// four packs.
				q.pack4Price = Kit.Text("Pack4Price", go);
			});
			Kit.Button("QuickBuyCloseButton", go);
			animator.AddState("hide", true, Kit.Anim("quick_buy_hide", 0.3f, false, (0.3f, "onHideHandler"), (0.3f, "onHide")));
		}

		static LoadSaveFromCloudView BuildLoadSaveFromCloud(GameObject parent)
		{
			// Its panel starts hidden; the view keeps the Animator so it can drive show and hide
			// itself.
			GameObject go = Kit.Animated("LoadSaveFromCloud", parent, out Animator animator);
			GameObject panel = Kit.UI("LoadSavePanel", go, false);
			LoadSaveFromCloudView view = Kit.Add<LoadSaveFromCloudView>(go, v =>
			{
				v.animator = animator;
				v.descriptionText = Kit.Text("LoadSaveDescription", panel);
			});
			Kit.Button("LoadCloudSaveButton", panel);
			Kit.Button("KeepLocalButton", panel);
			ShowHide(animator, "show", "load_save", panel);
			return view;
		}

		// ---- game over: continue, stats, pause ----

		static Popup BuildGameOver(GameObject parent)
		{
			// One Animator drives all four game over screens through its int parameter "state".
			// The ClipObjects from Kit.Animated carries out their switch events.
			GameObject go = Kit.Animated("GameOver", parent, out Animator animator);
			gameOver = go.AddComponent<GameOverController>();

			// The continue screen: pay with premium, a video or diamonds. Its countdown starts at
			// 5.
			GameObject continuePanel = Kit.UI("ContinueGame", go, false);
			Image diamondsButton = Kit.Button("ContinueDiamondsButton", continuePanel).GetComponent<Image>();
			continueGame = Kit.Add<ContinueGameController>(continuePanel, c =>
			{
				c.gameOverController = gameOver;
				c.premiumButton = Kit.Button("ContinuePremiumButton", continuePanel).gameObject;
				c.videoButton = Kit.Button("ContinueVideoButton", continuePanel).gameObject;
				c.diamondsButton = diamondsButton.gameObject;
				c.diamondsText = Kit.Text("ContinueCost", diamondsButton.gameObject);
				c.countdownText = Kit.Text("ContinueCountdown", continuePanel);
				c.progressBar = Kit.Image("ContinueProgressBar", continuePanel);
				c.colorPositive = new Color(0.3f, 0.85f, 0.3f);
				c.colorNegative = new Color(0.9f, 0.25f, 0.2f);
				c.countdownValue = 5;
			});
			Kit.Button("ContinueSkipButton", continuePanel);
			gameOver.continueGameController = continueGame;

			GameObject normalPanel = Kit.UI("NormalStats", go, false);
			// Built before the stats controller so that the controller's init can take it.
			RateUsPopup rateUs = BuildRateUs(go);
			normalStats = Kit.Add<NormalStatsController>(normalPanel, n =>
			{
				n.gameOverController = gameOver;
				n.rateUsPopup = rateUs;
				n.scoreText = Kit.Text("StatsScore", normalPanel);
				n.bestScoreText = Kit.Text("StatsBestScore", normalPanel);
				n.collectedText = Kit.Text("StatsCollected", normalPanel);
				n.diamondsText = Kit.Text("StatsDiamonds", normalPanel);
				n.doubleDiamondsButton = Kit.Button("DoubleDiamondsButton", normalPanel);
			});
			gameOver.normalStatsController = normalStats;
			gameOver.shareButton = Kit.Button("ShareButton", normalPanel);
			// The caption lives under the share button made just above, so it is assigned after
			// the controller exists.
			normalStats.shareCaptionText = Kit.Text("ShareCaption", gameOver.shareButton.gameObject);
			GameObject normalMenuButton = Kit.Button("NormalStatsMenuButton", normalPanel).gameObject;
			Kit.Button("NormalStatsReplayButton", normalPanel);
			Kit.Button("LeaderboardButton", normalPanel);
			GameObject shareView = Kit.UI("ShareView", normalPanel, false);
			Image polaroid = Kit.Image("Polaroid", shareView);
			Kit.Button("ShareScoreButton", shareView);
			Kit.Button("CloseShareButton", shareView);
			// The game over controller is told to prepare a screenshot; the polaroid it fills is
			// the Image made above.
			gameOver.prepareScreenshot = true;

			GameObject timePanel = Kit.UI("TimeStats", go, false);
			timeStats = Kit.Add<TimeStatsController>(timePanel, t =>
			{
				t.gameOverController = gameOver;
				t.distanceFormat = "{0}";
				t.bestFormat = "Best {0}";
				t.colorPositive = new Color(0.3f, 0.85f, 0.3f);
				t.colorNormal = Color.white;
				t.distanceText = Kit.Text("StatsDistance", timePanel);
				t.timeText = Kit.Text("StatsTime", timePanel);
			});
			gameOver.timeStatsController = timeStats;
			// The main checkpoints 50, 100 and 150 (TimeCheckpoint.mainCheckpointLines, in order).
			timeStats.checkpoints = TimeCheckpoint.mainCheckpointLines.Take(3).Select(line =>
			{
				GameObject checkpoint = Kit.UI("Checkpoint" + line, timePanel);
				return Kit.Add<TimeStatsCheckpoint>(checkpoint, c =>
				{
					c.timeStatsController = timeStats;
					c.flagText = Kit.Text("Checkpoint" + line + "Flag", checkpoint, line.ToString());
					c.timeText = Kit.Text("Checkpoint" + line + "Time", checkpoint, "-");
					c.bestTimeText = Kit.Text("Checkpoint" + line + "Best", checkpoint);
				});
			}).ToArray();
			GameObject timeMenuButton = Kit.Button("TimeStatsMenuButton", timePanel).gameObject;
			Kit.Button("TimeStatsReplayButton", timePanel);

			// Badges on the two stats screens' menu buttons, in the order normal then time.
			gameOver.notificationIconControllers = new[]
			{
				Badge("NormalStatsMenuMark", normalMenuButton, "NormalStatsMenuCount").GetComponent<NotificationIconController>(),
				Badge("TimeStatsMenuMark", timeMenuButton, "TimeStatsMenuCount").GetComponent<NotificationIconController>(),
			};

			GameObject pausePanel = Kit.UI("PausePopup", go, false);
			// The Popup component is what BuildGameOver returns, and Build hands it to settings as
			// the pause popup.
			Popup pausePopup = pausePanel.AddComponent<Popup>();
			Kit.Button("ResumeButton", pausePanel);
			Kit.Button("PauseMenuButton", pausePanel);

			// "state": each shown screen switches the others off; Hidden switches all off at its end
			// and tells the pause popup it has hidden (settings opens from pause on that).
			GameObject[] panels = { continuePanel, normalPanel, timePanel, pausePanel };
			// State 0 is the hide. All four panels go off at 0.3 s, its end, and the pause panel
			// is sent onHideHandler at the same time.
			animator.AddState("state", 0, Kit.Send(Panels(Kit.Anim("game_over_hide", 0.3f), 0.3f, panels, null), 0.3f, pausePanel, "onHideHandler"));
			// States 1 to 4 show continue, normal stats, time stats and pause in turn. Each
			// switches its panel on and the other three off at time 0.
			animator.AddState("state", 1, Panels(Kit.Anim("continue_game_show", 0.5f), 0, panels, continuePanel));
			animator.AddState("state", 2, Panels(Kit.Anim("normal_stats_show", 0.5f), 0, panels, normalPanel));
			animator.AddState("state", 3, Panels(Kit.Anim("time_stats_show", 0.5f), 0, panels, timePanel));
			animator.AddState("state", 4, Panels(Kit.Anim("pause_show", 0.5f), 0, panels, pausePanel));
			// On the separate int highscore_state, value 2 shows the share view at once and value
			// 1 hides it at 0.3 s.
			animator.AddState("highscore_state", 1, Kit.Active(Kit.Anim("highscore_label", 0.3f), 0.3f, shareView, false));
			animator.AddState("highscore_state", 2, Kit.Active(Kit.Anim("share_highscore_show", 0.3f), 0, shareView, true));

			// The screenshot overlay gets the polaroid of the normal stats' share view.
			BuildScreenshot(polaroid);
			return pausePopup;
		}

		/// <summary>Events that switch each of the panels off, and the one shown on.</summary>
		static AnimationClip Panels(AnimationClip clip, float time, GameObject[] panels, GameObject shown)
		{
			// With shown = normalPanel, the clip gets off events for continue, time and pause and
			// an on event for normal, all at the same time. With shown = null, all panels get off
			// events and no on event is added.
			foreach (GameObject panel in panels.Where(p => p != shown)) Kit.Active(clip, time, panel, false);
			return shown != null ? Kit.Active(clip, time, shown, true) : clip;
		}

		static RateUsPopup BuildRateUs(GameObject parent)
		{
			GameObject go = Kit.Animated("RateUs", parent, out Animator animator);
			GameObject panel = Kit.UI("RateUsPanel", go, false);
			Kit.Button("RateButton", panel);
			Kit.Button("RateLaterButton", panel);
			ShowHide(animator, "show", "rate_us", panel);
			return Kit.Add<RateUsPopup>(go, r =>
			{
				r.animator = animator;
				r.minScore = 10;
				r.gamesDelay = 5;
			});
		}

		/// <summary>A popup's show and hide on a bool: the panel on at the start of showing, off at the
		/// end of hiding, then onHideHandler on the Animator's object.</summary>
		static void ShowHide(Animator animator, string parameter, string name, GameObject panel)
		{
			// The show clip switches the panel on at its start, so the popup is visible for the
			// whole 0.3 s of showing.
			animator.AddState(parameter, true, Kit.Active(Kit.Anim(name + "_show", 0.3f), 0, panel, true));
			AnimationClip hide = Kit.Active(Kit.Anim(name + "_hide", 0.3f), 0.3f, panel, false);
			// This event has no target object, so onHideHandler runs on the scripts of the
			// Animator's own object, after the panel has gone off.
			hide.AddEvent(new AnimationEvent { time = 0.3f, functionName = "onHideHandler" });
			animator.AddState(parameter, false, hide);
		}

		// ---- tutorial ----

		static TutorialManager BuildTutorial(GameObject parent)
		{
			// Built inside the main menu's object, so the overlay stays behind the popups of the
			// canvas.
			GameObject go = Kit.Animated("Tutorial", parent, out Animator animator);
			GameObject panel = Kit.UI("TutorialPanel", go, false);
			TutorialManager manager = Kit.Add<TutorialManager>(go, t =>
			{
				t.animator = animator;
				t.fadeMaskTransform = (RectTransform) Kit.UI("FadeMask", panel).transform;
				t.tutorialAvatar = Kit.Image("TutorialAvatar", panel);
				t.tutorialLabel = Kit.Text("TutorialLabel", panel);
				t.elementContainer = Kit.UI("TutorialElements", panel).transform;
			});

			Sprite avatar = Kit.Sprite("tutorial_avatar");
			// Transform.Find with a plain name looks only at direct children, and the three
			// buttons below are direct children of the menu panel.
			Transform menu = menuPanel.transform;
			// The claim and upgrade steps get no element here; the buttons they point at live in
			// other screens, and Link attaches them.
			manager.steps = new[]
			{
				Step(go, TutorialManager.TUTORIAL_SHOW_MISSION_BUTTON, avatar, new Vector2(-150, -400), menu.Find("MissionsButton")),
				Step(go, TutorialManager.TUTORIAL_SHOW_CLAIM_BUTTON, avatar, new Vector2(250, 200), null),
				Step(go, TutorialManager.TUTORIAL_SHOW_BUTTON_SKILL, avatar, new Vector2(150, -400), menu.Find("SkillsButton")),
				Step(go, TutorialManager.TUTORIAL_SHOW_UPGRADE_SKILL_BUTTON, avatar, new Vector2(250, 0), null),
				Step(go, TutorialManager.TUTORIAL_MAIN_MENU_PLAY_BUTTON, avatar, new Vector2(0, -200), menu.Find("PlayButton")),
			};

			// Showing: the hint appears, then its buttons come up front (ShowedHandler). Hiding: the
			// hint goes, then what waited for it runs (HiddenHandler).
			animator.AddState("show", true, Kit.Active(Kit.Anim("tutorial_show", 0.4f, false, (0, "PlayAppearSound"), (0.4f, "ShowedHandler")), 0, panel, true));
			// The hide clip switches the panel off at its end, 0.3 s, and HiddenHandler is called
			// at that same time.
			AnimationClip hide = Kit.Active(Kit.Anim("tutorial_hide", 0.3f), 0.3f, panel, false);
			hide.AddEvent(new AnimationEvent { time = 0.3f, functionName = "HiddenHandler" });
			animator.AddState("show", false, hide);
			return manager;
		}

		/// <summary>A step: its text key, its pointer (shown with it) and the button it brings up front.</summary>
		static TutorialStep Step(GameObject tutorial, string id, Sprite avatar, Vector2 fadePosition, Transform element)
		{
			// The description key is the id in upper case with TUTORIAL_ before it. Each step gets
			// its own pointer image, created inactive under the tutorial object.
			TutorialStep step = new TutorialStep
			{
				tutorialId = id,
				descriptionKey = "TUTORIAL_" + id.ToUpperInvariant(),
				mainAvatarSprite = avatar,
				tutorialElementToShow = new[] { Kit.Image("Pointer_" + id, tutorial, false).gameObject },
				fadePosition = fadePosition,
				fadeSize = new Vector2(160, 160),
			};
			// A null element gives the step an empty element array and no parent container.
			Point(step, element);
			return step;
		}

		/// <summary>
		/// Looks a step up by id among those BuildTutorial made; First throws if none matches.
		/// </summary>
		static TutorialStep Step(string id) { return tutorial.steps.First(s => s.tutorialId == id); }

		static void Point(TutorialStep step, Transform element)
		{
			// Replaces any earlier element, which is how Link attaches a button to a step that was
			// made with none.
			step.elementToShow = element != null ? new[] { element } : new Transform[0];
			step.parentContainer = element != null ? element.parent : null;
		}

		// ---- dev build and share ----

		static void BuildConsole(GameObject parent)
		{
			// The console's panel starts hidden; the component keeps it and the text it writes to.
			GameObject go = Kit.UI("Console", parent);
			GameObject panel = Kit.UI("ConsolePanel", go, false);
			Kit.Add<Console>(go, c =>
			{
				c.console = panel;
				c.consoleText = Kit.Text("ConsoleText", panel);
			});
		}

		/// <summary>What the screenshot camera draws over the game: the score and the best-score ribbon.</summary>
		static void BuildScreenshot(Image polaroid)
		{
			// A root object outside the canvas; the highscore ribbon starts hidden.
			GameObject go = Kit.UI("Screenshot");
			screenshot = Kit.Add<Screenshot>(go, s =>
			{
				s.polaroidImage = polaroid;
				s.scoreText = Kit.Text("ScreenshotScore", go);
				s.highscoreRibbon = Kit.Image("HighscoreRibbon", go, false).gameObject;
			});
		}
	}
}
