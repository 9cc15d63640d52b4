/*
 * Popup that shows Facebook friends' scores per game mode from App42, or a login prompt when the
 * player is not logged in. Logging in from the prompt, or opening while logged in, switches to the
 * active view. The first time, category buttons are locked and a spinner shows until
 * App42Controller reports the leaderboard ready and the default mode loads. Each mode button
 * clears the list, swaps in fresh App42 callbacks and requests scores. Results become ranked
 * FriendSlotController rows, after which every category button except the selected one is
 * unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderboardFriendView : Popup {
    public static int TOP_RANK_VALUE = 3;
	
	public GameObject activeView;
	public GameObject deactiveView;
	public Animator animator;
	
	private bool init;
	
	public Button currentModeButton;
	public Button[] categoryButtons;
	public GameModel.GameMode defaultMode = GameModel.GameMode.Normal;
	public Transform contentScrollRect;
	public ScrollRect friendScrollRect;
	public GameObject friendSlot;
	public GameObject loading;
	public GameObject freeGiftIcon;
    public GameObject normalFbIcon;
	
	public void show () {
		registerPopup ();

        if (FacebookController.i.IsLoggedIn())
        {
			showActiveView ();
		}

        else
        {
            activeView.SetActive(false);

            // The login prompt shows the gift icon instead of the plain Facebook icon while a
            // first-login gift is available.
            if (FacebookController.i.isGiftForFirstLoginAvailable())
            {
                freeGiftIcon.SetActive(true);
                normalFbIcon.SetActive(false);

            } else {
                freeGiftIcon.SetActive(false);
                normalFbIcon.SetActive(true);
            }

			deactiveView.SetActive (true);
		}
		
		animator.SetBool ("fb_friend_show", true);
		
		AudioManager.i.PlayOneShot ("woosh");
	}
	
	public override void hide () {
		unregisterPopup ();
		animator.SetBool ("fb_friend_show", false);
	}

    public override void onBackButtonHandler () {
        hide ();
    }
	
	public void onBackClick () {
		hide ();
	}
	
	/// <summary>
	/// Both handlers are removed on either outcome, so the next attempt subscribes afresh.
	/// </summary>
	public void onFbLoginClick () {
		FacebookController.i.success += onFacebookLoginSuccess;
		FacebookController.i.fail += onFacebookFail;
		FacebookController.i.Login ();
	}
	
	private void onFacebookLoginSuccess () {
		FacebookController.i.success -= onFacebookLoginSuccess;
		FacebookController.i.fail -= onFacebookFail;
		
		showActiveView ();
	}
	
	private void onFacebookFail () {
		FacebookController.i.success -= onFacebookLoginSuccess;
		FacebookController.i.fail -= onFacebookFail;
	}

	public void onNormalModeClick (Button button) {
		setCurrentModeButton (button);
		getLeaderboardByType (GameModel.GameMode.Normal);
	}
	
	public void onRaceModeClick (Button button) {
		setCurrentModeButton (button);
		getLeaderboardByType (GameModel.GameMode.TimeAttack);
	}
	
	public void onHeroModeClick (Button button) {
		setCurrentModeButton (button);
		getLeaderboardByType (GameModel.GameMode.Hard);
	}

	private void showActiveView () {
		// init limits this setup to the first activation; later shows only toggle the two views.
		if (!init) {
			init = true;
			
			blockAllCategoryButtons ();
			
			loading.SetActive (true);
			
			// onLoadFriendsSuccess also sets this flag after a successful load.
			if (App42Controller.init) {
				App42Controller.i.reloadLeaderboards ();
			}
			
			App42Controller.i.leaderboardIsActive (activeLeaderboard);
		}
		
		activeView.SetActive (true);
		deactiveView.SetActive (false);
	}
	
	private void activeLeaderboard () {
		getLeaderboardByType (defaultMode);
	}
	
	private void setCurrentModeButton (Button currentButton) {
		currentModeButton = currentButton;
	}
	
	private void blockAllCategoryButtons () {
		for (int i = 0; i < categoryButtons.Length; i++) {
			categoryButtons[i].interactable = false;
		}
	}
	
	private void unlockCategoryButtons () {
		for (int i = 0; i < categoryButtons.Length; i++) {
			// The selected mode's button stays non-interactable, which marks the current choice
			// and blocks a repeat request for it.
			if (categoryButtons[i] != currentModeButton) {
				categoryButtons[i].interactable = true;
			}
		}
	}
	
	private void getLeaderboardByType (GameModel.GameMode gameMode) {
		blockAllCategoryButtons ();
		// Removing first keeps a single pair of handlers even when a mode is clicked before the
		// previous request answers.
		removeLeaderboardDelegates ();
		cleanCurrentScrollList ();
		
		App42Controller.i.loadFriendsSuccess += onLoadFriendsSuccess;
        App42Controller.i.loadFriendsFail += onLoadFriendsFail;
		
		App42Controller.i.getLeaderboards (FacebookController.i.GetAccessToken, gameMode, false);
	}
	
	private void removeLeaderboardDelegates () {
		if (App42Controller.i != null) {
			App42Controller.i.loadFriendsSuccess -= onLoadFriendsSuccess;
			App42Controller.i.loadFriendsFail -= onLoadFriendsFail;
		}
	}

	private void onLoadFriendsSuccess (List<com.shephertz.app42.paas.sdk.csharp.game.Game.Score> response, GameModel.GameMode gameMode) {
		removeLeaderboardDelegates ();
		
		loading.SetActive (false);
		
		for (int i = 0; i < response.Count; i ++) {
			com.shephertz.app42.paas.sdk.csharp.game.Game.Score score = response[i];
			
			GameObject friendSlotObject = Instantiate (friendSlot) as GameObject;
			FriendSlotController friendSlotController = friendSlotObject.GetComponent <FriendSlotController> ();
			friendSlotObject.transform.SetParent (contentScrollRect, false);
			// Rank is list position plus one, so the first score returned is shown as rank 1.
			friendSlotController.setData (score, i + 1, gameMode);
		}
		
		unlockCategoryButtons ();
		
		App42Controller.init = true;
	}
	
	private void onLoadFriendsFail (List<com.shephertz.app42.paas.sdk.csharp.game.Game.Score> response, GameModel.GameMode gameMode) {
		loading.SetActive (false);
		
		removeLeaderboardDelegates ();
		unlockCategoryButtons ();
	}
	
	private void cleanCurrentScrollList () {
		List<GameObject> children = new List <GameObject>();
		
		foreach (Transform child in contentScrollRect) { 
			children.Add (child.gameObject);
		}
		
		// Children are copied out first because destroying them while enumerating the transform
		// would change it mid-loop; DestroyImmediate removes old rows at once, before new ones are
		// added.
		children.ForEach (child => DestroyImmediate (child));
	}
}
