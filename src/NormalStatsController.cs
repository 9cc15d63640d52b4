/*
 * Game-over stats popup for normal mode. show fills the score, best score, caption, collected
 * diamonds and balance. On a new highscore it plays confetti and may open the rate-us popup. The
 * game counter is updated on every show. The double-diamonds button appears only when a rewarded
 * ad is ready, the internet is available and at least one diamond was picked up in the run. The
 * back button acts as backToMenu, and both exits unregister the popup before handing off to
 * GameOverController.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalStatsController : Popup {

    public Text scoreText;
    public Text bestScoreText;
    public Text shareCaptionText;

    public Text diamondsText;
    public Text collectedText;

    public GameOverController gameOverController;
    public ScoreModel scoreModel;

    public Button doubleDiamondsButton;
    public RateUsPopup rateUsPopup;

    public void backToMenu()
    {
        unregisterPopup ();
        gameOverController.backToMenu();
    }

    public void restartGame()
    {
        unregisterPopup ();
        gameOverController.restartGame();
    }

    public override void onBackButtonHandler()
    {
        backToMenu();
    }

    public void show()
    {
        registerPopup ();

        var score = scoreModel.getScore ();
        var highscore = scoreModel.getHighscore ();
        scoreText.text = I2.Loc.ScriptLocalization.Get ("SCORE_TXT")+": "+ScoreModel.i.getScore();
        shareCaptionText.text = ScoreModel.i.isHighscore () ? I2.Loc.ScriptLocalization.Get ("HIGHSCORE_TXT") : I2.Loc.ScriptLocalization.Get ("SHARE_TXT");

        if (ScoreModel.i.isHighscore ()) {
            GameController.i.showConfetti ();
            rateUsPopup.tryOpenRateUsPopup (score);
        }
        // Counted on every show, whether or not the run set a highscore.
        rateUsPopup.updateRateUsGameCounter ();

        scoreText.text = score.ToString();
        bestScoreText.text = highscore.ToString();

        collectedText.text = GameStats.i.runPickupDiamond.ToString();
        diamondsText.text = GameController.i.diamondsModel.getDisplayDiamonds();

        doubleDiamondsButton.gameObject.SetActive (AdsManager.i.isRewardedAdReady() && InternetConnectionManager.IsInternetConnectionAvailable() && GameStats.i.runPickupDiamond > 0);
    }

    public void onClickDoubleDiamonds() {
        // The button is hidden before the ad opens and is set again only by the next show, so one
        // run can be doubled only once.
        doubleDiamondsButton.gameObject.SetActive(false);
        AdsManager.i.showRewardedAdPlacement (handleDoubleRewardVideoResult, AdsManager.PLACEMENT_DOUBLE_REWARD);
    }

    void handleDoubleRewardVideoResult(bool success)
    {
        // On failure the balance and its text stay unchanged.
        if (success) {           
            AnalyticsManager.i.handleDoubleReward ("diamonds");               
            // This grants the run's pickups once more. The text then shows the new balance, for
            // example 40 with 15 picked up becomes 55.
            DiamondsModel.i.addDiamonds (GameStats.i.runPickupDiamond);
            diamondsText.text = DiamondsModel.i.diamonds.ToString();
        }
    }
}
