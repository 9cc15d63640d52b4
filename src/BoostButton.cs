/*
 * Offers a boost in normal mode when the boost-distance skill is above zero, captioned with either
 * the free boosts left or the diamond price. A click spends a free boost if there is one,
 * otherwise diamonds, then starts the boost and hides the button. Without enough diamonds it opens
 * the buy popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostButton: MonoBehaviour {

    public BoostModel boostModel;

    public GameObject freeCaption;
    public Text freeCaptionText;
    public GameObject diamondsCaption;
    public Text diamondsCaptionText;

    public int availableLine = 10;
    /// <summary>
    /// True from show until hide, so clicks during the hide animation are ignored.
    /// </summary>
    private bool inputReceiver = false;

    private static string ANIM_TRIGGER_HIDE = "hide";

    public void run() {
        if (canShow()) {
            show();
        }
    }

    private bool canShow() {
        return GameModel.isNormalGame() && SkillsModel.i.getBoostDistance() > 0;
    }

    private void show() {
        inputReceiver = true;
        showCaption();
        gameObject.SetActive(true);
    }

    private void showCaption() {
        if (boostModel.haveBoosts()) {
            showFreeCaption();
        } else {
            showDiamondsCaption();
        }
    }

    private void showFreeCaption() {
        freeCaptionText.text = boostModel.getBoostCount() + " free";
        freeCaption.SetActive(true);
        diamondsCaption.SetActive(false);
    }

    private void showDiamondsCaption() {
        int cost = boostModel.getBoostCost();

        diamondsCaptionText.text = cost.ToString();
        freeCaption.SetActive(false);
        diamondsCaption.SetActive(true);
    }


    public void hide() {
        inputReceiver = false;
        GetComponent<Animator>().SetTrigger(ANIM_TRIGGER_HIDE);
    }

    // Called from animation Clip
    public void onHideEnd() {
        gameObject.SetActive(false);
    }


    // Button Input

    public void onClick() {
        if (!inputReceiver) return;

        if (boostModel.haveBoosts()) {
            onClickForFree();
        } else {
            onClickForDiamonds();
        }
    }

    private void onClickForFree() {
        boostModel.removeBoost(1);
        GameController.i.startBoost();
        // Marks the current run as having used a boost.
        GameStats.i.runUseBoost = true;

        hide();
    }

    private void onClickForDiamonds() {
        int cost = boostModel.getBoostCost();
        if (DiamondsModel.i.haveDiamonds(cost)) {
            AudioManager.i.PlayOneShot("cash_register");
            // Diamonds are removed only after haveDiamonds confirms the balance, and the spend is
            // reported as a BuyBoost sink.
            DiamondsModel.i.removeDiamonds(cost);
            AnalyticsManager.i.handleDiamondSink(cost, DiamondsModel.Sink.BuyBoost);
            GameController.i.startBoost();
            GameStats.i.runUseBoost = true;
            hide();
        } else {
            // The button stays shown and still accepts clicks.
            GameController.i.showBuyDiamondsPopup(cost, QuickBuy.Reason.Boost);
        }
    }
}
