/*
 * Drives the main menu screen. show refreshes the character and shield preview, the notification
 * badges and the hard-mode and time-attack buttons, then consumes any pending unlock flags saved
 * in Prefs. Click handlers are gated by inputReceiver, which starts false, is cleared by
 * blockInput before most transitions and is set only by unblockInput, so guarded clicks are
 * ignored until that runs. A mode can be unlocked by a saved achievement flag or by spending
 * diamonds, and both paths run the same routine: it records achievements and missions, fires the
 * unlock animation and opens the mode unlock popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class MainMenuController : MonoBehaviour
{	
	/// <summary>
	/// Only the first instance to wake is stored; later instances leave it unchanged.
	/// </summary>
	public static MainMenuController i;

	[Header("Config")]
	public Color colorPositive;
	public Color colorNegative;
	public string hardModeUnlockProgressFormat;
	public string timeAttackUnlockProgressFormat;

	[Header("Anchors")]
	public Animator animator;
	public GameController gameController;
	public GameMenuController gameMenuController;
	public CustomizeCharacterController customizeCharacterController;
	public ModeUnlockController modeUnlockController;
	public GiftRewardController giftRewardController;
	public GiftController giftController;
	public CharactersModel charactersModel;
	public ShieldVisualModel shieldVisualModel;
	public Image currentCharacterImage;
	public Image currentShieldImage;
	public SkillsModel skillsModel;
	public DiamondsModel diamondsModel;
	public GameObject customizeMark;
	public GameObject upgradeMark;
	public GameObject missionMark;
	public GameObject storeMark;
	public SpecialOfferController specialOfferController;
	public LeaderboardFriendView leaderboardFriendView;

	[Header("Hard Mode Stuff")]
	public GameObject hardModeButtonUnlocked;
	public GameObject hardModeButtonLocked;
	public Button hardModeLockedButton;
	public Text hardModeButtonProgress;
	public Text hardModeButtonLine1;
	public Text hardModeButtonLine2;
	public Image hardModeButtonProgressBar;

	/// <summary>
	/// The fields in this group belong to the time-attack button.
	/// </summary>
	[Header("Hard Mode Stuff")]
	public GameObject timeAttackButtonUnlocked;
	public GameObject timeAttackButtonLocked;
	public Button timeAttackLockedButton;
	public Text timeAttackButtonProgress;
	public Text timeAttackButtonLine1;
	public Text timeAttackButtonLine2;
	public Image timeAttackButtonProgressBar;

	/// <summary>
	/// False by default, so every guarded handler does nothing until unblockInput is called.
	/// </summary>
	bool inputReceiver;

	/// <summary>
	/// Animator bool that show sets and hide clears.
	/// </summary>
	readonly string ANIM_PREF_SHOW_KEY = "show";

	void Awake() {
		if (!i) {
			i = this;
		}
	} // Awake()

	/// <summary>
	/// Returns the normalized pivot of the sprite.
	/// </summary>
	/// <returns>The pivot.</returns>
	/// <param name="sprite">Sprite.</param>
	Vector2 getSpritePivot(Sprite sprite) {
		var bounds = sprite.bounds;
		// Turns the bounds centre into a normalized pivot. With centre x 0.5 and extent x 1 (width
		// 2), pointX = -0.5 / 1 / 2 + 0.5 = 0.25, a quarter of the way from the left edge; a
		// centred sprite gives 0.5.
		float pointX = -bounds.center.x / bounds.extents.x / 2.0f + 0.5f;
		float pointY = -bounds.center.y / bounds.extents.y / 2.0f + 0.5f;

		return new Vector2(pointX, pointY);
	} // getSpritePivot()

	public void updateCurrentCharacter() {
		// The character sprite is replaced on every call; the shield overlay is enabled only while
		// shield durability is above zero.
		currentCharacterImage.sprite = charactersModel.getCurrentItem().getSprite();
		currentCharacterImage.SetNativeSize();
		if (skillsModel.getShieldDurability() > 0) {
			// update shield:
			var currentShieldSprite = shieldVisualModel.getCurrentItem().getSprite();
			// The pivot comes from the new sprite before it is assigned, so the RectTransform
			// matches that sprite's origin.
			var shieldPivot = getSpritePivot(currentShieldSprite);

			currentShieldImage.sprite = currentShieldSprite;
			// Workaround. In android sprite swapping isn't work, so we change pivot directly.
			currentShieldImage.GetComponent<RectTransform>().pivot = shieldPivot;
			currentShieldImage.SetNativeSize();
			currentShieldImage.enabled = true;
		} else {
			currentShieldImage.enabled = false;
		}
	} // updateCurrentCharacter()

	public void show() {
		updateCurrentCharacter();
		updateNotifications();

		// The Galaxy bonus popup appears only in premium Galaxy Apps builds that have not received
		// it yet.
		if (AdsManager.i.isPremium() && !GalaxyBonus.i.isReceived && PurchaseApi.i.isGalaxyAppsBuild()) {
			GalaxyBonus.i.show();
		}

		// Try show play tutorial
		if (TutorialManager.i.IsStartGameTutorialConditions()) {
			TutorialManager.i.TryShowTutorialStep("mission_play_button", 0.4f);
		}

		animator.SetBool(ANIM_PREF_SHOW_KEY, true);

		// Button states are refreshed before the pending unlock flags below are consumed.
		setupHardModeButton();
		setupTimeAttackButton();

		// The saved flag is cleared before unlocking, so each saved flag triggers the unlock
		// sequence and its analytics event once.
		if (Prefs.loadShowUnlockHardMode()) {
			Prefs.saveShowUnlockHardMode(false);
			unlockHardMode();
			AnalyticsManager.i.handleUnlockHard("achievement");
		}

		if (Prefs.loadShowUnlockTimeAttack()) {
			Prefs.saveShowUnlockTimeAttack(false);
			unlockTimeAttack();
			AnalyticsManager.i.handleUnlockTimeAttack("achievement");
		}

		// canShowSpecialOfferPopup always returns false, so this branch never opens the offer.
		if (canShowSpecialOfferPopup()) {
			specialOfferController.show();
		}
	} // show()

	public void updateNotifications() {
		var count = 0;
		// Each badge is switched on by shouldBeMarked, and its number comes from the ref count.
		customizeMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Customization, ref count));
		customizeMark.GetComponent<NotificationIconController>().SetNotificationCount(count);

		// Each badge has its own counter, because shouldBeMarked writes the count and the mission
		// and upgrade counts are reused for the tutorial checks.
		var missionsCount = 0;
		missionMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Missions, ref missionsCount));
		missionMark.GetComponent<NotificationIconController>().SetNotificationCount(missionsCount);

		if ((missionsCount > 0) && TutorialManager.i.IsMissionsTutorialConditions()) {
			TutorialManager.i.TryShowTutorialStep("main_menu_mission", 0.4f);
		}

		var upgradesCount = 0;
		upgradeMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Upgrade, ref upgradesCount));
		upgradeMark.GetComponent<NotificationIconController>().SetNotificationCount(upgradesCount);

		var storeCount = 0;
		storeMark.SetActive(Notifications.i.shouldBeMarked(Notifications.Target.Store, ref storeCount));
		storeMark.GetComponent<NotificationIconController>().SetNotificationCount(storeCount);

		// The skill tutorial check runs after every badge is set and uses the upgrade count
		// gathered above.
		if ((upgradesCount > 0) && TutorialManager.i.IsSkillsTutorialConditions()) {
			TutorialManager.i.TryShowTutorialStep("main_menu_skill", 0.4f);
		}
	} // updateNotifications()

	public bool canShowSpecialOfferPopup() {
		return false;
	} // canShowSpecialOfferPopup()

	public void setupHardModeButton() {
		// When unlocked, the play button is shown and UNLOCK_HARDCORE is reported to active
		// missions with the default +1 on each call; MissionManager caps progress at each
		// mission's maximum.
		var achievement = Achievements.i.getHardModeAchievement();
		if (achievement.isFinished) {
			hardModeButtonUnlocked.SetActive(true);
			hardModeButtonLocked.SetActive(false);
			MissionManager.i.UpdateCurrentMissions(MissionType.UNLOCK_HARDCORE);
		} else {
			var haveDiamonds = diamondsModel.haveDiamonds(Achievements.i.unlockHardModeCost);
			// The cost is coloured positive when the player can afford the unlock and negative
			// otherwise; the colour goes into the localized string as hex.
			var valueColor = haveDiamonds ? colorPositive : colorNegative;

			hardModeButtonUnlocked.SetActive(false);
			hardModeButtonLocked.SetActive(true);
			hardModeButtonProgress.text = string.Format(hardModeUnlockProgressFormat, achievement.progress, achievement.targetScore);
			hardModeButtonLine1.text = string.Format(I2.Loc.ScriptLocalization.Get("HARD_MODE_UNLOCK_DESCRIPTION_TXT"), achievement.targetScore);
			hardModeButtonLine2.text = string.Format(I2.Loc.ScriptLocalization.Get("UNLOCK_FOR_DIAMONDS_DESCRIPTION"), GameModel.colorToHex(valueColor), Achievements.i.unlockHardModeCost);
			// Fill is progress over target: progress 150 of target 500 fills 0.3 of the bar, and
			// the float cast keeps the division fractional.
			hardModeButtonProgressBar.fillAmount = (float) achievement.progress / achievement.targetScore;
		}
	} // setupHardModeButton()

	public void setupTimeAttackButton() {
		var achievement = Achievements.i.getTimeAttackAchievement();
		if (achievement.isFinished) {
			timeAttackButtonUnlocked.SetActive(true);
			timeAttackButtonLocked.SetActive(false);
			MissionManager.i.UpdateCurrentMissions(MissionType.UNLOCK_TIME_TRIAL);
		} else {
			var haveDiamonds = diamondsModel.haveDiamonds(Achievements.i.unlockTimeAttackCost);
			var valueColor = haveDiamonds ? colorPositive : colorNegative;

			timeAttackButtonUnlocked.SetActive(false);
			timeAttackButtonLocked.SetActive(true);
			// Zero progress shows a dash; otherwise the time is printed with two decimals.
			if (achievement.progress > 0f) {
				timeAttackButtonProgress.text = string.Format(timeAttackUnlockProgressFormat, achievement.progress.ToString("n2"));
			} else {
				timeAttackButtonProgress.text = "-";
			}
			// The target time is rounded to a whole number for the description.
			timeAttackButtonLine1.text = string.Format(I2.Loc.ScriptLocalization.Get("TIME_ATTACK_UNLOCK_DESCRIPTION"), achievement.targetLine, (int) Math.Round(achievement.targetTime, 0));
			timeAttackButtonLine2.text = string.Format(I2.Loc.ScriptLocalization.Get("UNLOCK_FOR_DIAMONDS_DESCRIPTION"), GameModel.colorToHex(valueColor), Achievements.i.unlockTimeAttackCost);
			
			// Fill is 1 - (progress - target) / target. With target 30 and best 45 this is 1 -
			// 15/30 = 0.5, and a best of 30 fills the bar. Zero progress is forced to an empty bar
			// instead of the formula's value of 2.
			timeAttackButtonProgressBar.fillAmount = (achievement.progress == 0f) ? 0f : 1f - (achievement.progress - achievement.targetTime) / achievement.targetTime;
		}
	} // setupTimeAttackButton()

	/// <summary>
	/// Changes only the button visuals, without touching achievements or missions.
	/// </summary>
	public void timeAttackButtonSwitch() {
		timeAttackButtonUnlocked.SetActive(true);
		timeAttackButtonLocked.SetActive(false);
	} // timeAttackButtonSwitch()

	public void hardModeButtonSwitch() {
		hardModeButtonUnlocked.SetActive(true);
		hardModeButtonLocked.SetActive(false);
	} // hardModeButtonSwitch()

	public void hide() {
		animator.SetBool(ANIM_PREF_SHOW_KEY, false);
	} // hide()

	public void onStartNormalGameClick() {
		GameMenuController.playClickSound();

		// An open tutorial is hidden first and the game starts from its callback; otherwise it
		// starts at once. The inputReceiver check happens in startGame, not here.
		if (TutorialManager.i.IsShow()) {
			TutorialManager.i.HideTutorial("mission_play_button", startNormalModeHandler);
		} else {
			startNormalModeHandler();
		}
	} // onStartNormalGameClick()

	private void startNormalModeHandler() {
		startGame(GameModel.GameMode.Normal);
	} // startNormalModeHandler()

	public void onStartTimeAttackGameClick() {
		GameMenuController.playClickSound();
		startGame(GameModel.GameMode.TimeAttack);
	} // onStartTimeAttackGameClick()

	public void onStartHardcoreGameClick() {
		GameMenuController.playClickSound();
		startGame(GameModel.GameMode.Hard);
	} // onStartHardcoreGameClick()

	public void onUnlockHardModeClick() {
		// Ignored while input is blocked.
		if (!inputReceiver) {
			return;
		}

		// With enough diamonds the cost is removed and logged before unlocking; otherwise the
		// quick-buy popup opens for the same cost and nothing is unlocked.
		if (diamondsModel.haveDiamonds(Achievements.i.unlockHardModeCost)) {
			diamondsModel.removeDiamonds(Achievements.i.unlockHardModeCost);
			AnalyticsManager.i.handleUnlockHard("diamonds");
			AnalyticsManager.i.handleDiamondSink(Achievements.i.unlockHardModeCost, DiamondsModel.Sink.UnlockHardMode);
			unlockHardMode();
		} else {
			gameController.showBuyDiamondsPopup(Achievements.i.unlockHardModeCost, QuickBuy.Reason.UnlockMode);
		}
	} // onUnlockHardModeClick()

	void unlockHardMode() {
		// Input is blocked first, so no other guarded button acts during the unlock; it returns
		// only through unblockInput.
		blockInput();
		SocialManager.i.UpdateAchievements(AchievementEventType.UNLOCK_HARDCORE, true, 1);
		MissionManager.i.UpdateCurrentMissions(MissionType.UNLOCK_HARDCORE, 1);
		Achievements.i.getHardModeAchievement().unlock();
		// Refreshes the other mode's button so its cost colour reflects the diamond balance after
		// this unlock.
		setupTimeAttackButton();
		animator.SetTrigger("unlock_hard_mode");
		modeUnlockController.show(GameModel.GameMode.Hard);
		AudioManager.i.PlayOneShot("woosh");
		playMagicDustSound();
	} // unlockHardMode()

	public void onSpecialOfferSkipClick() {
		specialOfferController.hide();
	} // onSpecialOfferSkipClick()

	public void onFriendsClick() {
		if (inputReceiver) {
			leaderboardFriendView.show();
		}
	} // onFriendsClick()

	public void onFriendSkipClick() {
		leaderboardFriendView.hide();
	} // onFriendSkipClick()

	public void onMissionClick() {
		if (inputReceiver) {
			blockInput();
			GameMenuController.playClickSound();

			// Input is already blocked before the tutorial is hidden, so the missions screen opens
			// with guarded clicks disabled.
			if (TutorialManager.i.IsShow()) {
				TutorialManager.i.HideTutorial("main_menu_mission", ShowMissionHandler);
			} else {
				ShowMissionHandler();
			}
		}
	} // onMissionClick()

	private void ShowMissionHandler() {
		gameMenuController.showMissions();
	} // ShowMissionHandler()

	public void onUnlockModeSkipClick() {
		if (inputReceiver) {
			stopMagicDustSound();
			modeUnlockController.hide();
		}
	} // onUnlockModeSkipClick()

	public void onGiftRewardSkipClick() {
		if (inputReceiver) {
			stopMagicDustSound();
			giftRewardController.hide();

			// After the reward popup closes, a Galaxy bonus gift opens the second bonus, a free
			// gift schedules the notification dialog, and any other gift type does nothing more.
			if (giftRewardController.currentGiftType == GiftModel.GiftType.GalaxyBonus) {
				giftController.openSecondGalaxyBonus();
			} else if (giftRewardController.currentGiftType == GiftModel.GiftType.Free) {
				StartCoroutine(WaitAndShowNotificationsDialog());
			}
		}
	} // onGiftRewardSkipClick()

	public void onSpecialOfferClick() {
		if (inputReceiver) {
			// Only blocks input; no offer is opened here.
			blockInput();
		}
	} // onSpecialOfferClick()

	public void onGiftOpenClick() {
		if (inputReceiver) {
			blockInput();
			giftController.openGift();
		}
	} // onGiftOpenClick()

	public void onUnlockTimeAttackClick() {
		if (!inputReceiver) {
			return;
		}

		if (diamondsModel.haveDiamonds(Achievements.i.unlockTimeAttackCost)) {
			diamondsModel.removeDiamonds(Achievements.i.unlockTimeAttackCost);
			AnalyticsManager.i.handleUnlockTimeAttack("diamonds");
			AnalyticsManager.i.handleDiamondSink(Achievements.i.unlockTimeAttackCost, DiamondsModel.Sink.UnlockTimeAttackMode);
			unlockTimeAttack();
		} else {
			gameController.showBuyDiamondsPopup(Achievements.i.unlockTimeAttackCost, QuickBuy.Reason.UnlockMode);
		}
	} // onUnlockTimeAttackClick()

	public void onCharacterCustomizationClick() {
		if (inputReceiver) {
			blockInput();
			gameMenuController.showCharacterCustomization();
		}
	} // onCharacterCustomizationClick()

	public void onSkillsClick() {
		if (inputReceiver) {
			GameMenuController.playClickSound();

			if (TutorialManager.i.IsShow()) {
				TutorialManager.i.HideTutorial("main_menu_skill", ShowSkillHandler);
			} else {
				ShowSkillHandler();
			}
			// Here input is blocked after the skills screen or the tutorial hide has been started,
			// unlike most handlers, which block first.
			blockInput();
		}
	} // onSkillsClick()

	private void ShowSkillHandler() {
		gameMenuController.showSkills();
	} // ShowSkillHandler()

	public void onShopClick() {
		if (inputReceiver) {
			blockInput();
			gameMenuController.showShop();
		}
	} // onShopClick()

	/// <summary>
	/// Same steps as unlockHardMode for time attack, refreshing the hard-mode button instead.
	/// </summary>
	void unlockTimeAttack() {
		blockInput();
		SocialManager.i.UpdateAchievements(AchievementEventType.UNLOCK_TIME_TRIAL, true, 1);
		MissionManager.i.UpdateCurrentMissions(MissionType.UNLOCK_TIME_TRIAL, 1);
		Achievements.i.getTimeAttackAchievement().unlock();
		setupHardModeButton();
		animator.SetTrigger("unlock_time_attack");
		modeUnlockController.show(GameModel.GameMode.TimeAttack);
		AudioManager.i.PlayOneShot("woosh");
		playMagicDustSound();
	} // unlockTimeAttack()

	void startGame(GameModel.GameMode gameMode) {
		if (inputReceiver) {
			// Starting a game also deactivates the customize character controller's object.
			gameController.startGame(gameMode);
			customizeCharacterController.gameObject.SetActive(false);
		}
	} // startGame()

	public void playHooraySound() {
		AudioManager.i.PlayOneShot("hooray");
	} // playHooraySound()

	public void playOpenGiftSound() {
		AudioManager.i.PlayOneShot("open_gift");
	} // playOpenGiftSound()

	public void playWooshSound() {
		AudioManager.i.PlayOneShot("woosh");
	} // playWooshSound()

	public void playMagicDustSound() {
		// Looping sound; it keeps playing until stopMagicDustSound, which the unlock and
		// gift-reward skip handlers call.
		AudioManager.i.PlaySound("magic_dust", true);
	} // playMagicDustSound()

	public void stopMagicDustSound() {
		AudioManager.i.StopSound("magic_dust");
	} // stopMagicDustSound()

	public void playUnlockSound() {
		AudioManager.i.PlayOneShot("unlock");
	} // playUnlockSound()

	public void playFanfareSound() {
		AudioManager.i.PlayOneShot("fanfare");
	} // playFanfareSound()

	public void blockInput() {
		inputReceiver = false;
	} // blockInput()

	public void unblockInput() {
		inputReceiver = true;
	} // unblockInput()

	#region Gift

	public void obtainBookedReward() {
		giftController.obtainBookedReward();
	} // obtainBookedReward()

	#endregion

	#region Local notifications

	public void hideLocalNotificationsDialog() {
		animator.SetBool("show_notifications_dialog", false);
	} // hideLocalNotificationsDialog()

	void showLocalNotificationsDialog() {
		// The dialog opens only if the player has not been asked about local notifications yet.
		if (LocalNotificationsManager.i.isUnasked()) {
			animator.SetBool("show_notifications_dialog", true);
		}
	} // showLocalNotificationsDialog()

	private IEnumerator WaitAndShowNotificationsDialog() {
		// Half-second pause before the check, started after a free gift reward is dismissed.
		yield return new WaitForSeconds(0.5f);
		showLocalNotificationsDialog();
	} // WaitAndShowNotificationsDialog()

	#endregion
} // MainMenuController
