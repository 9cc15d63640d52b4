using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Wraps Facebook init, login and profile lookup; outcomes are reported through the success, fail
/// and initComplete events.
/// </summary>
public class FacebookController : MonoBehaviour
{
	public delegate void FacebookDelegate();
	
	public static FacebookController i;
	//---------------------------
	//	Private Variables
	//---------------------------
	[HideInInspector]
	public string facebookId;
	[HideInInspector]
	public string facebookName;

	private void  Awake(){
		// A later copy never replaces the first instance assigned to i.
		if(! i){ 
			i = this;
		}
	}
	//==========================================From FB SDK Sample=======================================================
	#region FB.Init() example

	public void InitFacebook()
	{
		// Init runs only once; later calls only log an app activation.
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(this.OnInitComplete, this.OnHideUnity);
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

	private void OnInitComplete()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
			// initComplete fires only on a successful init; a failed init only logs.
			if(initComplete != null)
				initComplete();
		}
		else
		Debug.Log("Failed to Initialize the Facebook SDK");
	}

	private void OnHideUnity(bool isGameShown)
	{
		// Freezes game time while the Facebook overlay covers the game, then sets speed back to
		// exactly 1.
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	#endregion

	#region FB.Login example
	
	public void Login()
	{
		// When already logged in, nothing is requested and neither success nor fail fires.
		if (!IsLoggedIn()){
			FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleResult);
		}
	}

	public bool IsLoggedIn(){
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Handles the result.
	/// </summary>
	/// <param name="result">Result.</param>
	protected void HandleResult(IResult result)
	{
		// Every outcome except a non-empty successful response ends in fail.
		if (result == null)
			{
				Debug.Log("Null Response\n");
				if(fail != null)
					fail();
				return;
			}
			
			// Some platforms return the empty string instead of null.
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("Error Response:\n" + result.Error);
				if(fail != null)
					fail();
			}
			else if (result.Cancelled)
			{
				Debug.Log("Cancelled Response:\n" + result.RawResult);
				if(fail != null)
					fail();
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Debug.Log("Success Response:\n" + result.RawResult);
				// The cast yields null if user_id is not a string.
				facebookId = result.ResultDictionary["user_id"] as string;
			// Gift, achievement and mission updates run before success listeners are called.
			addGiftForFirstLogin();
			if(success != null)
				success();
			}
			else
			{
				if(fail != null)
					fail();
				Debug.Log("Empty Response\n");
			}
	}

	/// <summary>
	/// Adds the gift for first login.Handle achievement update
	/// </summary>
	private void addGiftForFirstLogin(){
		// The saved flag is set before the popup opens, so the gift is offered only while the flag
		// is unset.
		if(isGiftForFirstLoginAvailable()){
			Prefs.saveFacebookLoginStatus(true);
			//Close any current popup
			if(GameController.i.currentPopup != null)
				GameController.i.currentPopup.hide();

			//Block input on home screen
			MainMenuController.i.blockInput();

			//Show gift popup
			GiftController.i.openFacebookGift(showLeaderboardView);

			AnalyticsManager.i.handleConnectFacebook();
		}
		//Handle achievements update
		SocialManager.i.UpdateAchievements(AchievementEventType.FACEBOOK_LOGIN, false, 1);

		MissionManager.i.UpdateCurrentMissions(MissionType.FACEBOOK_LOGIN, 1);
	}

	/// <summary>
	/// Shows the leaderboard view.
	/// </summary>
	private void showLeaderboardView(){
		//Once claimed, show Leaderboards
		MainMenuController.i.onFriendsClick();
	}
	
	/// <summary>
	/// Determines whether this instance is gift for first login available.
	/// </summary>
	/// <returns><c>true</c> if this instance is gift for first login available; otherwise, <c>false</c>.</returns>
	public bool isGiftForFirstLoginAvailable(){
		return !Prefs.loadFacebookLoginStatus();
	}

	public string GetAccessToken {
		get {
			// Valid only while logged in, since the current access token is null otherwise.
			return AccessToken.CurrentAccessToken.TokenString;
		}
	}

	#endregion


	#region FB.API example

	public void GetFacebookName() {
		FB.API("me?fields=name", HttpMethod.GET, this.NameCallBackHandler);
	}

	private void NameCallBackHandler(IGraphResult result)
	{
		// facebookName keeps its old value until this callback runs.
		facebookName = result.ResultDictionary["name"] as string;
	}

	#endregion


	#region Events
	public event FacebookDelegate success;
	public event FacebookDelegate fail;
	public event FacebookDelegate initComplete;
	#endregion


}
