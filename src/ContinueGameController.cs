/*
 * Runs the continue-game popup after a loss. show registers the popup, picks the single continue
 * button to offer and starts a countdown that falls through to the stats screen when it runs out.
 * It subscribes to AdsManager.videoStatus in show and unsubscribes in hide, so the two calls must
 * be paired. The three continue actions hand off to GameOverController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueGameController : Popup {

    public static ContinueGameController i;

    [Space(10)]
    public GameController gameController;
    public GameOverController gameOverController;

    [Space(10)]
    public GameObject premiumButton;
    public GameObject videoButton;
    public GameObject diamondsButton;
    public Text diamondsText;
    public Text countdownText;
    public Image progressBar;

    public Color colorPositive;
    public Color colorNegative;

    /// <summary>
    /// Set this to true to freeze the countdown without hiding the popup.
    /// </summary>
    public bool paused;

    public int countdownValue = 5;
    private float counter;

    public void show() {
        registerPopup();
        var isAdReady = AdsManager.i.isRewardedAdReady();
        UpdateButtonViews(isAdReady);
        AdsManager.i.videoStatus += UpdateButtonViews;

        diamondsText.text = gameController.getContinueCost().ToString();
        setupBuyButtonColor();
        countdownText.text = countdownValue.ToString();
        counter = countdownValue;
    }

    public void setupBuyButtonColor() {
        diamondsButton.GetComponent<Image>().color = gameController.canContinueForDiamonds() ? colorPositive : colorNegative;
    }

    /// <summary>
    /// Exactly one button stays active. Premium buyers see only the premium button. Others see the
    /// video button when an ad is ready and the internet is reachable, and the diamonds button
    /// otherwise.
    /// </summary>
    void UpdateButtonViews(bool isAdReady) {
        var isPremiumBuyer = AdsManager.i.isPremium();
        if (isAdReady) {
            isAdReady = InternetConnectionManager.IsInternetConnectionAvailable();
        }

        premiumButton.SetActive(isPremiumBuyer);
        videoButton.SetActive(!isPremiumBuyer && isAdReady);
        diamondsButton.SetActive(!isPremiumBuyer && !isAdReady);
    }

    void Awake() {
        i = this;
    }

    public override void onBackButtonHandler() {
        GameOverController.i.hideContinueShowStats();
    }

    public override void hide() {
        AdsManager.i.videoStatus -= UpdateButtonViews;
        unregisterPopup();
    }

    void Update() {
        if (counter > 0 && !paused) {
            counter -= Time.deltaTime;

            // The label rounds up and the bar drains linearly: with countdownValue 5 and 4.2
            // seconds left, it shows "5" and a fill of 0.84.
            countdownText.text = ((int) Mathf.Ceil(counter)).ToString();
            progressBar.fillAmount = counter / countdownValue;

            // Runs only once, because counter is no longer above zero on the next frame.
            if (counter <= 0) {
                gameOverController.hideContinueShowStats();
            }
        }
    }

    public void continueGameForDiamonds() {
        AudioManager.i.PlayOneShot("cash_register");
        gameOverController.continueGameForDiamonds();
    }

    public void continueGameForVideo() {
        gameOverController.continueGameForVideo();
    }

    public void continueGameForFree() {
        gameOverController.continueGameForFree();
    }

}
