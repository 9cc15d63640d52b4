/*
 * Links the player's Facebook account to an App42 user and loads Facebook friend leaderboards for
 * the Normal, Hard and TimeAttack modes through the App42 SDK. Start builds the services and
 * subscribes to FacebookController. On connect, an unlinked account is linked, the local bests are
 * uploaded one mode at a time, and then boards are fetched one at a time from the
 * leaderboardToLoad queue by getNextLeaderboard. Each result is cached per mode in
 * leaderboardsByMode, sorted with the highest score first or the lowest time first for TimeAttack,
 * and handed to loadFriendsSuccess. Most queues and caches are static, so they are shared by every
 * instance.
 */
using System;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.game;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp {
	/// <summary>
	/// Turns the App42 callback interface into two C# events. It logs each returned score before
	/// passing the result on.
	/// </summary>
	public class FbLeaderboardResponse : App42CallBack {			
		public event FbLeaderboardResponseDelegate onSuccess;
		public event FbLeaderboardResponseDelegate onException;

		public delegate void FbLeaderboardResponseDelegate(object response);

		public void OnSuccess(System.Object response) {									
				// The response is expected to be a Game, and the cast throws InvalidCastException
				// for any other type.
				Game game = (Game) response;
				
				App42Log.Console( "gameName is " + game.GetName() );
				
				for (int i = 0; i < game.GetScoreList().Count; i++) {
					App42Log.Console("userName is : " + game.GetScoreList()[i].GetUserName());
					App42Log.Console("score value is : " + game.GetScoreList()[i].GetValue());
					App42Log.Console("scoreId is : " + game.GetScoreList()[i].GetScoreId());
					App42Log.Console("Created On : " + game.GetScoreList()[i].GetCreatedOn());
					App42Log.Console("Facebook id is : " + game.GetScoreList()[i].GetFacebookProfile().GetId());
					Debug.Log("Facebook name is : " + game.GetScoreList()[i].GetFacebookProfile().GetName());
					App42Log.Console("Facebook picture is : " + game.GetScoreList()[i].GetFacebookProfile().GetPicture());
				}
				
				if (this.onSuccess != null) {
					this.onSuccess(response);
				}
		}
		
		public void OnException(Exception e) {
			App42Log.Console("Exception : " + e);
			if (this.onException != null) {
				// Handlers receive null, not the exception, which is only written to the App42
				// log.
				this.onException(null);
			}
		}
	}

}
public class App42Controller : MonoBehaviour {
	/// <summary>
	/// One-shot callback. getNextLeaderboard or leaderboardIsActive runs it once the load queue is
	/// empty, then clears it.
	/// </summary>
	public static Action _leaderboardReady;
	public static App42Controller i;

	public delegate void App42ControllerDelegate(List<Game.Score> response, GameModel.GameMode mode);

	public bool debugMode = true;
	ServiceAPI serviceApi;
	SocialService socialService;
	ScoreBoardService scoreBoardService;

	public string apiKey = "YOUR_APP42_API_KEY";
	public string secretKey = "YOUR_APP42_SECRET_KEY";

	public string leaderboardNormalId = "Normal";
	public string leaderboardHeroId = "Hero";
	public string leaderboardRaceId = "Race";	

	public int leaderboardCount = 5;

	[HideInInspector]
	public static bool init = false;

	/// <summary>
	/// Modes whose local best still has to be uploaded after linking. setInitScoreInLeaderboards
	/// drains it from the front, and nothing in this class refills it.
	/// </summary>
	static List<GameModel.GameMode> defaultScoreToSend = new List<GameModel.GameMode>() { GameModel.GameMode.Normal, GameModel.GameMode.Hard, GameModel.GameMode.TimeAttack };
	public bool forceUpdate;

	/// <summary>
	/// Queue of modes to fetch. getNextLeaderboard takes index 0 each time, and loadAllLeaderboards
	/// refills it.
	/// </summary>
	static List<GameModel.GameMode> leaderboardToLoad = new List<GameModel.GameMode> { GameModel.GameMode.Normal, GameModel.GameMode.Hard, GameModel.GameMode.TimeAttack };
	public event App42ControllerDelegate loadFriendsSuccess;
	public event App42ControllerDelegate loadFriendsFail;

	/// <summary>
	/// Per-mode cache. getLeaderboards serves a board from here unless forceUpdate is set.
	/// </summary>
	static Dictionary<GameModel.GameMode, List<Game.Score>> leaderboardsByMode = new Dictionary<GameModel.GameMode, List<Game.Score>>();
	public static Dictionary<string, Sprite> fbPicByFacebookId = new Dictionary<string, Sprite>();

	/// <summary>
	/// The callbacks are static because a field initializer cannot refer to instance methods, so
	/// they reach the instance through i.
	/// </summary>
	AssemblyCSharp.SocialResponse createAccountResponse = new AssemblyCSharp.SocialResponse(onLinkUserFacebookAccountSuccess, onLinkUserFacebookAccountException);
	AssemblyCSharp.FbLeaderboardResponse fbLeaderboardResponse = new AssemblyCSharp.FbLeaderboardResponse();
	AssemblyCSharp.ScoreBoardResponse scoreBoardResponse = new AssemblyCSharp.ScoreBoardResponse();

	/// <summary>
	/// Mode of the fetch in flight. Both response handlers read it, so only one fetch can be
	/// tracked at a time.
	/// </summary>
	GameModel.GameMode currentLoadingMode = GameModel.GameMode.Normal;	

	public TimeModel timeModel;	

	private string userName;
	/// <summary>
	/// The player's own TimeAttack entry, found in a fetched board. While it is set, new times edit
	/// this entry instead of saving a new one.
	/// </summary>
	static Game.Score timeAttackScore = null;

	void Start() {		
		// Only the first instance sets up the services and subscriptions.
		if (!App42Controller.i) {
			i = this;
			FacebookController.i.initComplete += onFacebookInitComplete;			
			FacebookController.i.success += onFacebookConnectHandler;
			App42Log.SetDebug(debugMode);
			serviceApi = new ServiceAPI(apiKey, secretKey);						
            socialService = serviceApi.BuildSocialService();
            // The stored name is the one linkUserFacebookAccount saved, which is the Facebook id
            // passed to it.
            userName = Prefs.loadApp42PlayerName();
		}
	}

	void onFacebookInitComplete() {
		// Boards load here only if Facebook is logged in and a name was saved by an earlier link.
		if (FacebookController.i.IsLoggedIn() && userName.Length > 0) {
			startLoadLeaderboards();
		} 
	}


	void onFacebookConnectHandler() {
		// A stored name that differs from the current Facebook id means this account is not linked
		// yet. Linking comes first, and its success callback uploads the scores and then loads the
		// boards.
		if (userName != FacebookController.i.facebookId) {
			linkUserFacebookAccount(FacebookController.i.facebookId, FacebookController.i.GetAccessToken);
		} else {
			startLoadLeaderboards();	
		}		
	}

	void startLoadLeaderboards() {
		// Clearing forceUpdate lets getLeaderboards reuse cached boards.
		forceUpdate = false;
		getNextLeaderboard();
	}
		
	static void onLinkUserFacebookAccountSuccess() {		
		i.setInitScoreInLeaderboards();
	}

	static void onLinkUserFacebookAccountException() {
		Debug.Log("onLinkUserFacebookAccountException");
	}

	/// <summary>
	/// Drives itself as a callback chain. Each call removes and re-adds itself on
	/// scoreBoardResponse, so it stays subscribed once, then sends one mode's score and drops that
	/// mode from the list. The reply, success or failure, calls it again. With Normal, Hard and
	/// TimeAttack queued, three calls send scores and the fourth finds the list empty, stays
	/// unsubscribed and starts the board loads.
	/// </summary>
	void setInitScoreInLeaderboards() {
		scoreBoardResponse.onSuccess -= setInitScoreInLeaderboards;
		scoreBoardResponse.onException -= setInitScoreInLeaderboards;
		if (defaultScoreToSend.Count > 0) {
			GameModel.GameMode mode = defaultScoreToSend[0];				
			scoreBoardResponse.onSuccess += setInitScoreInLeaderboards;
			scoreBoardResponse.onException += setInitScoreInLeaderboards;
			if (mode != GameModel.GameMode.TimeAttack) {
				saveUserScore(ScoreModel.i.getHighscore(mode), mode);
			} else {
				// TimeAttack times are sent as whole hundredths: a record of 12.345 gives
				// FloorToInt(1234.5) = 1234.
				int score = Mathf.FloorToInt(timeModel.getTimeRecord(SocialManager.i.timeAttackLeaderboardLine) * 100);
				saveUserScore(score, mode);
			}
			defaultScoreToSend.RemoveAt(0);
		} else {	
			startLoadLeaderboards();
		}
	}

	/// <summary>
	/// If the queue is already empty, the action runs at once. Otherwise getNextLeaderboard runs it
	/// after the last board.
	/// </summary>
	public void leaderboardIsActive(Action activeLeaderboard) {
		_leaderboardReady = activeLeaderboard;
		if (leaderboardToLoad.Count == 0 && _leaderboardReady != null) {
			_leaderboardReady();
			_leaderboardReady = null;
		}
	}

 	public void linkUserFacebookAccount(string userName, string fbAccessToken) {
 		this.userName = userName;
 		// Saving the name lets later sessions see that the account is linked, as checked in
 		// onFacebookConnectHandler.
 		Prefs.saveApp42PlayerName(userName);
        socialService.LinkUserFacebookAccount(userName, fbAccessToken, createAccountResponse);        
    }

    public void saveUserScore(int score, GameModel.GameMode gameMode) {
    	// Nothing is sent until an account name is known.
    	if (userName == null || userName.Length == 0) return;
    	
    	string leaderboardId = getCurrentLeaderboardId(gameMode);

    	if (scoreBoardService == null) {
    		scoreBoardService = serviceApi.BuildScoreBoardService();
    	}

        // For TimeAttack a lower time is better. A known entry is edited only for a positive time
        // that is lower than the entry's, or when the entry holds 0. With no known entry a new
        // score is saved. A time of 0 or less with a known entry sends nothing.
        if (score > 0 && gameMode == GameModel.GameMode.TimeAttack && timeAttackScore != null) {
        	if (timeAttackScore.GetValue() == 0 || score < timeAttackScore.GetValue()) {
        		scoreBoardService.EditScoreValueById(timeAttackScore.GetScoreId(), score, scoreBoardResponse);
        	}
        } else if (gameMode == GameModel.GameMode.TimeAttack && timeAttackScore == null) {
        	scoreBoardService.SaveUserScore(leaderboardId, userName, score, scoreBoardResponse);
        } else if (gameMode != GameModel.GameMode.TimeAttack){
            scoreBoardService.SaveUserScore(leaderboardId, userName, score, scoreBoardResponse);     
        }
    }

    /// <summary>
    /// Raises the player's cached entry to a better score (higher, or lower for TimeAttack) and
    /// re-sorts the list only if something changed.
    /// </summary>
    void findAndReplaceUserScore(GameModel.GameMode gameMode, int score) {
    	bool needToResort = false;
    	// The mode must already be cached, because indexing a missing key throws
    	// KeyNotFoundException.
    	foreach(Game.Score s in leaderboardsByMode[gameMode]) {
    		if (s.GetFacebookProfile().GetId() == userName) {
    			if (gameMode != GameModel.GameMode.TimeAttack) {
				   	if (score > s.GetValue()) {
				   		s.SetValue (score);
				   		needToResort = true;
				   	}
				} else {
					if (score < s.GetValue()) {
				   		s.SetValue (score);
				   		needToResort = true;
				   	}
				}
    		}
    	}
    	if (needToResort) {
    		if (gameMode == GameModel.GameMode.TimeAttack) {
    			leaderboardsByMode[gameMode].Sort(delegate(Game.Score p1, Game.Score p2) { return p1.GetValue().CompareTo(p2.GetValue()); });
    		} else {
    			leaderboardsByMode[gameMode].Sort(delegate(Game.Score p1, Game.Score p2) { return p2.GetValue().CompareTo(p1.GetValue()); });
    		}
    	}
    }

    /// <summary>
    /// A cached board is handed to loadFriendsSuccess at once. Otherwise the top leaderboardCount
    /// friend scores are requested, and the reply arrives through the handlers attached below.
    /// </summary>
    public void getLeaderboards(string accessToken, GameModel.GameMode gameMode, bool forceUpdate = false) {
    	if (scoreBoardService == null) {
    		scoreBoardService = serviceApi.BuildScoreBoardService();
    	}
        currentLoadingMode = gameMode;
        if (!forceUpdate && leaderboardsByMode.ContainsKey(currentLoadingMode)) {
        	if (loadFriendsSuccess != null) {
        		loadFriendsSuccess(leaderboardsByMode[currentLoadingMode], currentLoadingMode);    
        	}
            
        } else {
        	string leaderboardId = getCurrentLeaderboardId(gameMode);
			// Both handlers detach themselves, so each request fires exactly one of them once.
			fbLeaderboardResponse.onSuccess += onFbLeaderboardResonseSuccess;
			fbLeaderboardResponse.onException += onFbLeaderboardResponseFail;
			scoreBoardService.GetTopNRankersFromFacebook(leaderboardId, accessToken, leaderboardCount, fbLeaderboardResponse);        
		}
    }

    string getCurrentLeaderboardId(GameModel.GameMode gameMode) {
    	// Normal is the fallback for any mode not listed in the switch.
    	string leaderboardId = leaderboardNormalId;
        switch (gameMode) {
            case GameModel.GameMode.Hard:
                leaderboardId = leaderboardHeroId;
                break;

            case GameModel.GameMode.Normal:
                leaderboardId = leaderboardNormalId;
                break;            
            case GameModel.GameMode.TimeAttack:				
				leaderboardId = leaderboardRaceId;
                break;
        }
        return leaderboardId;
    }

	void onFbLeaderboardResonseSuccess(object response) {
		fbLeaderboardResponse.onSuccess -= onFbLeaderboardResonseSuccess;
		fbLeaderboardResponse.onException -= onFbLeaderboardResponseFail;
		// The existing list object is reused, so any listener holding it from an earlier call sees
		// the new contents.
		if (leaderboardsByMode.ContainsKey(currentLoadingMode)) {
			leaderboardsByMode[currentLoadingMode].Clear();
		}else {
			leaderboardsByMode.Add(currentLoadingMode, new List<Game.Score>());					
		}
		leaderboardsByMode[currentLoadingMode].AddRange(((Game) response).GetScoreList());	

		if (currentLoadingMode == GameModel.GameMode.TimeAttack) {
			foreach (Game.Score s in leaderboardsByMode[currentLoadingMode]) {
				// The player's own Time Attack entry is remembered for later edits. If the local
				// record beats it, or it has no time (0), the server copy is updated.
				if (s.GetFacebookProfile().GetId() == userName) {
					timeAttackScore = s;
					int score = Mathf.FloorToInt(timeModel.getTimeRecord(SocialManager.i.timeAttackLeaderboardLine) * 100);
					if (score > 0 && (timeAttackScore.GetValue() == 0 || timeAttackScore.GetValue() > score)) {
						// The cached copy is updated too, so the sort below uses the new time.
						timeAttackScore.SetValue(score);
						if (scoreBoardService == null) {
				    		scoreBoardService = serviceApi.BuildScoreBoardService();
				    	}
						scoreBoardService.EditScoreValueById(timeAttackScore.GetScoreId(), score, scoreBoardResponse);
					}
				}
			}
		}

		if (currentLoadingMode == GameModel.GameMode.TimeAttack) {
			// Sorts by ascending time, then moves the 0 entries (no time) to the end in their
			// existing order. For example, 0, 540, 310 becomes 310, 540, 0.
			leaderboardsByMode[currentLoadingMode].Sort(delegate(Game.Score p1, Game.Score p2) { return p1.GetValue().CompareTo(p2.GetValue()); });
			
			List<Game.Score> zeroValueScoreList = leaderboardsByMode[currentLoadingMode].FindAll(element => element.GetValue() == 0);
			leaderboardsByMode[currentLoadingMode].RemoveAll(element => element.GetValue() == 0);
			leaderboardsByMode[currentLoadingMode].AddRange(zeroValueScoreList);			
		} else {
			// Other modes are sorted highest score first.
			leaderboardsByMode[currentLoadingMode].Sort(delegate(Game.Score p1, Game.Score p2) { return p2.GetValue().CompareTo(p1.GetValue()); });			
		}
		
		if (loadFriendsSuccess != null) {
			loadFriendsSuccess(leaderboardsByMode[currentLoadingMode], currentLoadingMode);		
		}
		
		// The queue moves on to the next mode whether or not anyone is listening.
		getNextLeaderboard();
	}

	void onFbLeaderboardResponseFail(object response) {
		fbLeaderboardResponse.onSuccess -= onFbLeaderboardResonseSuccess;	
		fbLeaderboardResponse.onException -= onFbLeaderboardResponseFail;	
		if (loadFriendsFail != null) {
			// Listeners get a null list. The queue still moves on, so one failed mode does not
			// stop the modes after it.
			loadFriendsFail(null, currentLoadingMode);		
		}
		getNextLeaderboard();
	}

	/// <summary>
	/// The queue advances from the response handlers. A mode is removed only after getLeaderboards
	/// has started on it.
	/// </summary>
	void getNextLeaderboard() {		
		if (leaderboardToLoad.Count > 0) {
			getLeaderboards(FacebookController.i.GetAccessToken, leaderboardToLoad[0], forceUpdate);
			leaderboardToLoad.RemoveAt(0);
		} else if (_leaderboardReady != null) {
			_leaderboardReady();
			_leaderboardReady = null;
		}
	}
	
	/// <summary>
	/// Adds the sprite, or replaces the one already stored for that id.
	/// </summary>
	public static void addFacebookPic (string facebookId, Sprite image) {
		if (!fbPicByFacebookId.ContainsKey(facebookId)) {
			fbPicByFacebookId.Add(facebookId, image);
		} else {
			fbPicByFacebookId[facebookId] = image;
		}
	}
	
	/// <summary>
	/// Returns other players' cached entries whose value equals lineNumber, leaving out the
	/// player's own entry. A lineNumber of 0 or an uncached mode gives an empty list.
	/// </summary>
	public List<Game.Score> getAllScoresByLineNumber(int lineNumber, GameModel.GameMode gameMode) {	

		List<Game.Score> scores = new List<Game.Score>();

		if (lineNumber == 0 || !leaderboardsByMode.ContainsKey(gameMode))
			return scores;
		
		foreach(Game.Score s in leaderboardsByMode[gameMode]) {			
			if (s.GetFacebookProfile().GetId() != userName && s.GetValue() == lineNumber) {
				scores.Add(s);
			}
		}		
		return scores;
	}

	public void reloadLeaderboards() {
		// Drops the cache, then loads every board again through the queue.
		leaderboardsByMode.Clear();
		loadAllLeaderboards();
	}

	public void loadAllLeaderboards() {
		// The modes load one after another through the queue, as only one load is tracked at a time.
		forceUpdate = true;
		leaderboardToLoad = new List<GameModel.GameMode> { GameModel.GameMode.Normal, GameModel.GameMode.Hard, GameModel.GameMode.TimeAttack };
		getNextLeaderboard();
	}

	/// <summary>
	/// Runs for every instance, including ones that never subscribed. Removing a handler that is
	/// not attached does nothing.
	/// </summary>
	void OnDestroy() {
		FacebookController.i.initComplete -= onFacebookInitComplete;
		FacebookController.i.success -= onFacebookConnectHandler;
	}
}
