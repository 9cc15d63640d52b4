/*
 * Shop screen. Each purchase click sets the animator bool "fade" and asks Purchaser to buy;
 * removeAdsPurchased and paymentFailure clear it, and hide clears both flags. show registers the
 * view for the back button and records in Prefs that the store was visited. Back hides the shop
 * and returns to the main menu.
 */
using UnityEngine;
using I2.Loc;

public class ShopController : BackViewBehaviour
{
    public Purchaser purchaser;
    public ShopItemController itemRemoveAds;
    public ShopCharacterPackItem[] packItems;

    private Animator animator;

    private static string ANIMATION_FADE_KEY = "fade";
    private static string ANIMATION_SHOW_KEY = "show";

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void removeAdsPurchased()
    {
        animator.SetBool(ANIMATION_FADE_KEY, false);
        itemRemoveAds.soldOut(true);

        // After removing ads, every pack tile re-checks its bought state without animation.
        foreach (ShopCharacterPackItem packItem in packItems)
        {
            packItem.soldOut(false);
        }
    }

    public void paymentFailure()
    {
        animator.SetBool(ANIMATION_FADE_KEY, false);
    }

    public void show()
    {
        animator.SetBool(ANIMATION_SHOW_KEY, true);
        registerView();
        Prefs.saveVisitedStore(true);
    }

    public void hide()
    {
        unregisterView();
        animator.SetBool(ANIMATION_SHOW_KEY, false);
        animator.SetBool(ANIMATION_FADE_KEY, false);
    }

    public override void onBackButtonHandler()
    {
        GameMenuController.playClickSound();
        hide();
        GameController.i.menuController.showMainMenu();
    }

    // Actions

    public void onClickRemoveAds()
    {
        // fade stays on until removeAdsPurchased, paymentFailure or hide clears it.
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyNoAds();
    }

    public void onClickPack1()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyPack1();
    }

    public void onClickPack2()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyPack2();
    }

    public void onClickPack3()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyPack3();
    }

    public void onClickPack4()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyPack4();
    }

    public void onClickCharacterPack1()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyCharacterPack1();
    }

    public void onClickCharacterPack2()
    {
        animator.SetBool(ANIMATION_FADE_KEY, true);
        purchaser.buyCharacterPack2();
    }

    public void onClickRestorePurchases()
    {
        // Restoring does not set fade, unlike the purchase clicks.
        GameMenuController.playClickSound();
        purchaser.restorePurchases();
    }
}
