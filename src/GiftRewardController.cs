/*
 * Popup that shows one gift reward: its caption and sprite, an open animation and sound, and
 * paused music. For diamond or boost rewards from free or social gifts, it offers a rewarded ad to
 * double the reward. A successful ad grants the same reward once more through GiftController and
 * shows the doubled amount. Hiding restores the music, resets both animator flags and runs the
 * optional callback passed to show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;

public class GiftRewardController : Popup {

    #region Fields 
    //Getting access in unity
    public Animator animator;
    public Text text;
    public Image image;

    //fields 
    private GiftModel.GiftReward currentReward;
    public GiftModel.GiftType currentGiftType;
    private Action hideAction;
    #endregion

    /// <summary>
    /// Registers with the popup system first; the caption and sprite must already be filled in on
    /// reward.
    /// </summary>
    public void show(GiftModel.GiftReward reward, GiftModel.GiftType giftType, Action hideAction = null) { 
        registerPopup();

        this.hideAction = hideAction;

        currentGiftType = giftType;
        AudioManager.i.PauseMusic();
        text.text = reward.caption;
        image.sprite = reward.sprite;
        animator.SetBool("gift_reward_show", true);
        AudioManager.i.PlayOneShot("woosh"); //проиграть эффект
        if (reward.type == GiftModel.GiftRewardType.Diamonds || reward.type == GiftModel.GiftRewardType.Boosts) {
			// Video and GalaxyBonus gifts never get the double offer.
			if(giftType != GiftModel.GiftType.Video && giftType != GiftModel.GiftType.GalaxyBonus) {
                showDoubleAds();
            }
            currentReward = reward;
        }
    }

    /// <summary>
    /// The back button goes through the main menu's skip handler instead of hiding directly.
    /// </summary>
    public override void onBackButtonHandler() {
        MainMenuController.i.onGiftRewardSkipClick();
    }

    public override void hide() {
        unregisterPopup();
        AudioManager.i.UnPauseMusic();
        animator.SetBool ("gift_reward_show", false);
        animator.SetBool ("show_double_ads", false);
        if (hideAction != null) {
            hideAction ();
        }
    }
		
	public void showDoubleAds() {
        // The double button is revealed only when an ad is ready and the internet is reachable.
        if (AdsManager.i.isRewardedAdReady() && InternetConnectionManager.IsInternetConnectionAvailable()) { 
		    animator.SetBool ("show_double_ads", true);
	    }
	}
	
	public void onClickDoubleAds() {
		AdsManager.i.showRewardedAdPlacement (handleDoubleRewardVideoResult, AdsManager.PLACEMENT_DOUBLE_GIFT);
	}

	private void handleDoubleRewardVideoResult(bool success) {
		if (success) {
			AnalyticsManager.i.handleDoubleReward ("gift");
			// Granting the reward a second time doubles it; e.g. 20 diamonds then shows "+40". A
			// failed ad leaves the offer visible.
			GiftController.i.obtainReward (currentReward);
			text.text = "+" + (currentReward.amount * 2);
			animator.SetBool ("show_double_ads", false);
		}
	}
}
