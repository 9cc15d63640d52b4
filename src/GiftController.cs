/*
 * Drives the main-menu gift button. It picks which gift to show (a timed free gift, a rewarded
 * video, Facebook or Twitter), sets the icon, caption and animator flag for it, and opens the
 * matching gift on click. The active type is kept in GiftModel: showGift writes it and openGift
 * reads it back. Opening a gift stores a booked reward and hands it to GiftRewardController for
 * display. obtainBookedReward later applies that reward to diamonds, boosts or item models and
 * picks the next gift to show. Social gifts are granted in OnApplicationFocus when the app regains
 * focus after their URL was opened.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;

public class GiftController : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake to the latest instance; GiftRewardController calls obtainReward through
    /// it.
    /// </summary>
    public static GiftController i;

    public GiftModel giftModel;
    public Image icon;
    public Sprite videoIcon;
    public Sprite twitterIcon;
    public Sprite facebookIcon;
    public Animator animator;
    public GameObject diamondsCaption;
    public Text diamondsCaptionAmount;
    public Text caption;
    public DiamondsModel diamondsModel;
    public BoostModel boostModel;
    public Button giftButton;
    public GiftRewardController giftRewardController;
    /// <summary>
    /// Shown only while a free gift can be opened; hidden for every other gift type.
    /// </summary>
    public GameObject markGameObject; //альтернативная, банальная каракулька атписи на подарке


    /// <summary>
    /// Reward picked by the last open call and waiting to be applied. GiftReward is a class, so
    /// this holds the model's own object and captions or ids written through it change GiftModel's
    /// entry.
    /// </summary>
    private GiftModel.GiftReward bookedReward;
    /// <summary>
    /// Starts as None, the enum's zero value; set before leaving for a social page and reset in
    /// OnApplicationFocus.
    /// </summary>
    private GiftModel.GiftType originOfRedirect;
    private static string ANIM_PREF_GIFT_AVAILABLE_KEY = "gift_available";
    /// <summary>
    /// Remembers a successful ad result so that a later failure callback for the same ad does not
    /// unblock menu input a second time.
    /// </summary>
    private bool videoGiftSuccess;


    void Awake(){
        i = this;
    }

    void Start() {
        showGift();
    }

    /// <summary>
    /// Runs every frame for the free gift, so the countdown caption ticks and the button becomes
    /// clickable as soon as the timer runs out.
    /// </summary>
    void Update() {
		if (giftModel.getActiveGiftType() == GiftModel.GiftType.Free)
        {
			showFreeGift();
		}
    }

    private void showGift() {
        showGift(giftModel.getTypeToShow());
    }

	public void showGift(GiftModel.GiftType type) {
		// None hides the whole button; the switch has no None case, so no view is set up for it.
		gameObject.SetActive(type != GiftModel.GiftType.None);
        switch (type)
        {
            case GiftModel.GiftType.Free:       showFreeGift(); break;
            case GiftModel.GiftType.Video:      showVideoGift(); break;
            case GiftModel.GiftType.Facebook:   showFacebookGift(); break;
            case GiftModel.GiftType.Twitter:    showTwitterGift(); break;
        }
    }

    private void showFreeGift() {
        giftModel.setActiveGiftType(GiftModel.GiftType.Free);
        icon.enabled = false;
        caption.enabled = true;
        diamondsCaption.SetActive(false);
        if (giftModel.isFreeGiftAvailable()) {
            animator.SetBool(ANIM_PREF_GIFT_AVAILABLE_KEY, true);
            caption.text = ScriptLocalization.Get("OPEN_ME_TXT");
            giftButton.interactable = true;
            markGameObject.SetActive(true);
        } else {
            animator.SetBool(ANIM_PREF_GIFT_AVAILABLE_KEY, false);
            // The counter comes from GiftModel, e.g. 4 min 5 s left appends "4<size=20>min</size>
            // 5<size=20>sec</size>" to the localized prefix.
            caption.text = ScriptLocalization.Get("FREE_GIFT_IN_TXT") + giftModel.getNextGiftTimeCounter();
            giftButton.interactable = false;
            markGameObject.SetActive(false);
        }
    }

    private void showVideoGift() {
        giftButton.interactable = true;
        giftModel.setActiveGiftType(GiftModel.GiftType.Video);
        caption.enabled = false;
        markGameObject.SetActive(false);
        diamondsCaption.SetActive(true);
        // The amount shown is the model's configured video reward, e.g. an amount of 50 shows
        // "+50".
        diamondsCaptionAmount.text = "+" + giftModel.videoGiftReward.amount;
        icon.enabled = true;
        icon.sprite = videoIcon;
        animator.SetBool(ANIM_PREF_GIFT_AVAILABLE_KEY, true);
    }

    private void showFacebookGift() {
        giftButton.interactable = true;
        giftModel.setActiveGiftType(GiftModel.GiftType.Facebook);
        caption.enabled = false;
        markGameObject.SetActive(false);
        diamondsCaption.SetActive(true);
        diamondsCaptionAmount.text = "+" + giftModel.facebookGiftReward.amount;
        icon.enabled = true;
        icon.sprite = facebookIcon;
        animator.SetBool(ANIM_PREF_GIFT_AVAILABLE_KEY, true);
    }

    private void showTwitterGift() {
        giftButton.interactable = true;
        giftModel.setActiveGiftType(GiftModel.GiftType.Twitter);
        caption.enabled = false;
        markGameObject.SetActive(false);
        diamondsCaption.SetActive(true);
        diamondsCaptionAmount.text = "+" + giftModel.twitterGiftReward.amount;
        icon.enabled = true;
        icon.sprite = twitterIcon;
        animator.SetBool(ANIM_PREF_GIFT_AVAILABLE_KEY, true);
    }

    /// <summary>
    /// Dispatches on the type stored by the last showGift call; None and GalaxyBonus have no case
    /// and do nothing.
    /// </summary>
    public void openGift() {
        switch (giftModel.getActiveGiftType()) {
            case GiftModel.GiftType.Free:       openFreeGift(); break;
            case GiftModel.GiftType.Video:      showVideo(); break;
            case GiftModel.GiftType.Facebook:   openFacebook(); break;
            case GiftModel.GiftType.Twitter:    openTwitter(); break;
        }
    }

    private void openFreeGift() {
        // Does nothing while the timer is still running.
        if (giftModel.isFreeGiftAvailable()) {
            SocialManager.i.UpdateAchievements(AchievementEventType.OPEN_DAILY_REWARD_X_TIMES, true, 1);
            MissionManager.i.UpdateCurrentMissions (MissionType.OPEN_DAILY_REWARD_X_TIMES, 1);
            AnalyticsManager.i.handleOpenGift(GiftModel.GiftType.Free);
            // The very first call returns GiftModel.firstReward; after that a weighted random
            // pick.
            bookedReward = giftModel.getRandomGiftReward();
            switch (bookedReward.type) {
                case GiftModel.GiftRewardType.Character: {
                    // Item rewards get a random locked item's id, sprite and name, written onto
                    // the shared reward entry.
                    bookedReward.itemId = CharactersModel.i.getRandomLockedItemId();
                    CharactersModel.CharacterData item = CharactersModel.i.getItemById(bookedReward.itemId);
                    bookedReward.sprite = item.getSprite();
                    bookedReward.caption = item.getName();
                    break;}
                case GiftModel.GiftRewardType.Helmet: {
                    bookedReward.itemId = ShieldVisualModel.i.getRandomLockedItemId();
                    ShieldVisualModel.ShieldData item = ShieldVisualModel.i.getItemById(bookedReward.itemId);
                    bookedReward.sprite = item.getSprite();
                    bookedReward.caption = item.getName();
                    break;}
                case GiftModel.GiftRewardType.Trail: {
                    bookedReward.itemId = TrailsModel.i.getRandomLockedItemId();
                    TrailsModel.TrailData item = TrailsModel.i.getItemById(bookedReward.itemId);
                    bookedReward.sprite = item.getSprite();
                    bookedReward.caption = item.getName();
                    break;}
                default:
                    bookedReward.caption = "+" + bookedReward.amount;
                    break;
            }
            giftRewardController.show(bookedReward, GiftModel.GiftType.Free);
            // The timer restarts as soon as the popup shows; the reward itself is only granted
            // later by obtainBookedReward.
            giftModel.setNewNextGiftTime();
        }
    }

    /// <summary>
    /// Clears the success flag before each ad; openVideoGift receives the ad result.
    /// </summary>
    private void showVideo() {
        videoGiftSuccess = false;
        AdsManager.i.showRewardedAdPlacement (openVideoGift, AdsManager.PLACEMENT_DOUBLE_GIFT);
    }

    private void openVideoGift(bool success) {
            
        if (success) {
            videoGiftSuccess = true;
            AnalyticsManager.i.handleOpenGift(GiftModel.GiftType.Video);
            // Uses the model's videoGiftReward object, so the caption below is stored on it.
            bookedReward = giftModel.videoGiftReward;
            bookedReward.caption = "+" + bookedReward.amount;
            giftRewardController.show(bookedReward, GiftModel.GiftType.Video);
            // Only the mission counter is advanced here, not the achievement that openFreeGift
            // also updates.
            MissionManager.i.UpdateCurrentMissions (MissionType.OPEN_DAILY_REWARD_X_TIMES, 1);
        } else {
			if(!videoGiftSuccess)
				MainMenuController.i.unblockInput();
			
			videoGiftSuccess = false;
        }

    }

    /// <summary>
    /// Public so it can be called with a hideAction, which the popup runs when it hides; the
    /// received flag is saved in Prefs.
    /// </summary>
    public void openFacebookGift(Action hideAction = null) {
		AnalyticsManager.i.handleOpenGift(GiftModel.GiftType.Facebook);
		Prefs.saveFacebookGiftReceived(true);
		bookedReward = giftModel.facebookGiftReward;
		bookedReward.caption = "+" + bookedReward.amount;
        giftRewardController.show(bookedReward, GiftModel.GiftType.Facebook, hideAction);

    }

    private void openTwitterGift() {
        AnalyticsManager.i.handleOpenGift(GiftModel.GiftType.Twitter);
        // Once saved, isTwitterGiftAvailable returns false, so getTypeToShow keeps redrawing
        // instead of choosing Twitter.
        Prefs.saveTwitterGiftReceived(true);
        bookedReward = giftModel.twitterGiftReward;
        bookedReward.caption = "+" + bookedReward.amount;
        giftRewardController.show(bookedReward, GiftModel.GiftType.Twitter);
    }

    /// <summary>
    /// Applies the booked reward once and clears it, so a second call grants nothing, then chooses
    /// and shows a new gift type.
    /// </summary>
    public void obtainBookedReward() {
        if (bookedReward != null) {
            obtainReward (bookedReward);
        }
        bookedReward = null;
        showGift();
    }

    /// <summary>
    /// Public so the popup's double-reward path can grant the same reward again; currency types use
    /// amount, item types use itemId.
    /// </summary>
    public void obtainReward(GiftModel.GiftReward reward) {
        switch (reward.type) {
            case GiftModel.GiftRewardType.Diamonds: obtainDiamondsGift(reward.amount); break;
            case GiftModel.GiftRewardType.Boosts:   obtainBoostsGift(reward.amount); break;
            case GiftModel.GiftRewardType.Character:obtainCharacterGift(reward.itemId); break;
            case GiftModel.GiftRewardType.Helmet:   obtainHelmetGift(reward.itemId); break;
            case GiftModel.GiftRewardType.Trail:    obtainTrailGift(reward.itemId); break;
        }
    }

    private void obtainDiamondsGift(int amount) {
        diamondsModel.addDiamonds(amount);
        MainMenuController.i.updateNotifications();
    }

    private void obtainBoostsGift(int amount) {
        boostModel.addBoost(amount);
    }

    /// <summary>
    /// Unlocks the character, saves it as the selection and refreshes the menu's character view.
    /// </summary>
    private void obtainCharacterGift(int characterId) {
        CharactersModel.i.unlockItem(characterId);
        CharactersModel.i.saveAndSelectItem(characterId);
        MainMenuController.i.updateCurrentCharacter();
    }

    private void obtainHelmetGift(int helmetId) {
        ShieldVisualModel.i.unlockItem(helmetId);
        ShieldVisualModel.i.saveAndSelectItem(helmetId);
        MainMenuController.i.updateCurrentCharacter();
    }

    private void obtainTrailGift(int trailId) {
        TrailsModel.i.unlockItem(trailId);
        TrailsModel.i.saveAndSelectItem(trailId);
    }

    /// <summary>
    /// The reward is granted on return to the app, in OnApplicationFocus.
    /// </summary>
    private void openFacebook() {
        originOfRedirect = GiftModel.GiftType.Facebook;
        Application.OpenURL(giftModel.facebookUrl);
    }

    private void openTwitter() {
        originOfRedirect = GiftModel.GiftType.Twitter;
        Application.OpenURL(giftModel.twitterUrl);
    }
    
    /// <summary>
    /// Shown as GalaxyBonus, which keeps the popup from offering a double ad; the reward is applied
    /// later through obtainBookedReward.
    /// </summary>
    public void openFirstGalaxyBonus() {
        MainMenuController.i.blockInput ();
        AnalyticsManager.i.handleOpenGift (GiftModel.GiftType.GalaxyBonus);
        bookedReward = giftModel.getGalaxyBonusReward ();
        giftRewardController.show (bookedReward, GiftModel.GiftType.GalaxyBonus);
    }
    
    /// <summary>
    /// Shown with the Video type, which also suppresses the double-ad offer, and granted at once;
    /// obtainBookedReward also re-runs showGift.
    /// </summary>
    public void openSecondGalaxyBonus() {
        bookedReward = giftModel.getGalaxyBonusSecondReward ();
        giftRewardController.show (bookedReward, GiftModel.GiftType.Video);
        obtainBookedReward ();
    }
    
    /// <summary>
    /// On regaining focus, grants the social gift that was opened, whatever happened on the page;
    /// resetting to None stops later focus changes from granting it again.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus){                                                   
        if (focusStatus) {
            if (originOfRedirect == GiftModel.GiftType.Facebook) {
                openFacebookGift();
            } else if (originOfRedirect == GiftModel.GiftType.Twitter) {
                openTwitterGift();
            }
            originOfRedirect = GiftModel.GiftType.None;
        }
    }
}
