/*
 * Runs the end-of-run screen and the pause panel, switching panels through the animator's integer
 * "state" parameter. show starts a coroutine that waits half a second and then picks a path. A
 * player who has not visited the main menu has stats posted and the run restarted until a stored
 * counter reaches GameController's limit, and is then sent back to the menu once. Otherwise the
 * coroutine offers one continue after at least LINES_PER_CHECKPOINT lines, or shows the stats. The
 * continue buttons hide the offer and resume through gameController. Leaving shows an ad placement
 * when one is ready. Awake sets the static i.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour {
    /// <summary>
    /// Name of the animator integer parameter whose values come from AnimatorState.
    /// </summary>
    private static string ANIM_PREF_STATE_KEY = "state";

    private enum AnimatorState {
        Hidden = 0,
        ContinueGame = 1,
        NormalStats = 2,
        TimeStats = 3,
        Pause = 4
    }

    public static GameOverController i;

    private Animator animator;
    /// <summary>
    /// Set the first time the continue offer appears; while it is true, later game overs go
    /// straight to the stats.
    /// </summary>
    private bool isContinueGameUsed;

    //set these controllers in the inspector
    public GameController gameController;
    public SettingsController settingsController;
    public NormalStatsController normalStatsController;
    public TimeStatsController timeStatsController;
    public ContinueGameController continueGameController;
    public AdsController adsController;
    public ScoreModel scoreModel;
    public NotificationIconController[] notificationIconControllers;
    public MissionSlotPreview[] missions;
    public Button shareButton;

    /// <summary>
    /// Lets showShareHighscore trigger Screenshot.i only once per game over; waitAndShow sets it
    /// again.
    /// </summary>
    public bool prepareScreenshot = true;

    private void Awake() {
        i = this;
        animator = GetComponent<Animator>();
    }

    private IEnumerator waitAndShow () {
        prepareScreenshot = true;
        yield return new WaitForSeconds(0.5f);

        int gameWithoutGameOverPopupCount = Prefs.loadGamesWithoutGameOverPopup();
        bool visitedMainMenu = Prefs.loadVisitedMainMenu();

        // The stored counter only grows on these two paths. If it starts at 0 with a limit of 3,
        // values 0, 1 and 2 restart, 3 returns to the menu, and from 4 on both tests fail and the
        // continue-or-stats logic runs.
        if (!visitedMainMenu && gameWithoutGameOverPopupCount < GameController.i.gameWithoutGameOverPopup) {

            gameWithoutGameOverPopupCount++;
            Prefs.saveGamesWithoutGameOverPopup(gameWithoutGameOverPopupCount);

            sendGameStats();
            // Stats are sent before the wait because no stats panel, and so no showGameOverStats
            // call, happens on this path.
            yield return new WaitForSeconds(1.0f);
            restartGame();
        }

        else if (!visitedMainMenu && gameWithoutGameOverPopupCount == GameController.i.gameWithoutGameOverPopup) {

            gameWithoutGameOverPopupCount++;
            Prefs.saveGamesWithoutGameOverPopup(gameWithoutGameOverPopupCount);

            sendGameStats();
            yield return new WaitForSeconds(1.0f);
            backToMenu();
        }

        else if (isContinueGameUsed || gameController.getCurrentLine() < GameModel.LINES_PER_CHECKPOINT) {
            showGameOverStats();
        }
        else {
            isContinueGameUsed = true;
            showContinueGame();
        }
    }

    public void show () {
        StartCoroutine(waitAndShow());
    }

    private void showContinueGame () {
        animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.ContinueGame);
		continueGameController.show();
        AudioManager.i.PlayOneShot("woosh");
    }

    private void hideContinueGame() {
        continueGameController.hide();
        animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.Hidden);
    }

    private void sendGameStats () {
        gameController.handleEndGameAchievements();
		gameController.postScoreToLeaderboard();
    }

    private void showGameOverStats () {
        sendGameStats();

        if (GameModel.isTimeAttackGame()) {
            animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.TimeStats);
            timeStatsController.show();
        }

        else {
            animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.NormalStats);
			normalStatsController.show();
        }

        // shouldBeMarked fills notificationCount, which is shown as the count on every badge. Otherwise all
        // badges are hidden.
        int notificationCount = 0;
        if (Notifications.i.shouldBeMarked(Notifications.Target.BackToMenu, ref notificationCount)) {
            foreach(NotificationIconController notificationIconController in notificationIconControllers) {
                notificationIconController.gameObject.SetActive(true);
                notificationIconController.SetNotificationCount(notificationCount);
            }
        }
        else {
            foreach(NotificationIconController notificationIconController in notificationIconControllers) {
                notificationIconController.gameObject.SetActive(false);
            }
        }

        AudioManager.i.PlayOneShot("woosh");

        // The cloud save follows the achievements and leaderboard post in sendGameStats each time
        // stats are shown.
        SocialManager.i.SaveToCloud(GameProgressManager.SAVE_NAME, false);
    }

    public void showLeaderboardsByMode () {
        SocialManager.i.openLeaderboards(GameModel.gameMode);
    }

    public void hideContinueShowStats () {
        hideContinueGame();
        showGameOverStats();
    }

    public void continueGameForVideo () {
        playClickSound();

        hideContinueGame();
        gameController.continueGameForVideo();
    }

    public void continueGameForDiamonds () {
        playClickSound();

        // Without enough diamonds the offer stays visible and a purchase popup opens; the diamonds
        // continue is recorded in GameStats only on success.
        if (gameController.canContinueForDiamonds()) {
            hideContinueGame();
            gameController.continueGameForDiamonds();
            GameStats.i.runContinueGameUsed = GameStats.CONTINUE_USED_DIAMONDS;
        }
        else {
            gameController.showBuyDiamondsPopup(0, QuickBuy.Reason.ContinueGame);
        }
    }

    public void continueGameForFree () {
        GameStats.i.runContinueGameUsed = GameStats.CONTINUE_USED_PREMIUM;
        playClickSound();
        hideContinueGame();
        gameController.continueGame();
    }

    public void backToMenu() {
        if (AdsManager.i.isAdPlacementReady()) {
            adsController.showAdPlacement();
        }
        // Passes Undefined, whereas restartGame reuses the current mode.
        gameController.restartGame(GameModel.GameMode.Undefined);
    }

    public void restartGame () {
        if (AdsManager.i.isAdPlacementReady()) {
            adsController.showAdPlacement();
        }
        gameController.restartGame(GameModel.gameMode);
    }

    private void playClickSound () {
        AudioManager.i.PlaySound("click", false);
    }


    public void showHighscoreLabel() {
        animator.SetInteger("highscore_state", 1);
    }

    public void showShareHighscore() {
        // Sharing can be reopened through hideShareHighscore, but the screenshot is shown only on
        // the first call after waitAndShow sets the flag.
        if (prepareScreenshot) {
            Screenshot.i.show();
            prepareScreenshot = false;
        }
        shareButton.interactable = false;        
        animator.SetInteger("highscore_state", 2);
    }

    public void hideShareHighscore() {
        shareButton.interactable = true;
        showHighscoreLabel();
    }

    public void showPause () {

        GameMenuController.playClickSound();
        initSlots();
        animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.Pause);
        gameController.pauseGame();

        settingsController.show();

        AudioManager.i.PlayOneShot("woosh");
    }

    private void initSlots() {
        System.Collections.Generic.List<MissionModel> missionModels = MissionManager.i.ActiveMissions;
        for(int i = 0; i < missions.Length; i++) {
            // Slots beyond the active mission count get null, e.g. 3 slots and 2 missions leave
            // the third slot null.
            MissionModel missionModel = (missionModels.Count > i)? missionModels[i]: null;
            missions[i].Init(missionModel);
        }
    }

    public void hidePause () {
        GameMenuController.playClickSound();
        animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.Hidden);
        gameController.unpauseGame();
        settingsController.hide();
    }

    public void showSettingsPopup () {
        GameMenuController.playClickSound();
        // Only the animator state and the settings panel change here; unlike hidePause, the game
        // is not unpaused.
        animator.SetInteger(ANIM_PREF_STATE_KEY, (int)AnimatorState.Hidden);
        settingsController.hide();
    }    
    public void setGameStarted() {
        animator.SetBool("game_started", true);
    }
}
