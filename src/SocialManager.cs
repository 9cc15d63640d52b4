/*
 * Wraps Google Play Games sign-in, cloud saved games, leaderboards and achievements in a single
 * instance that survives scene loads. Start copies the Android leaderboard IDs into the working ID
 * fields and signs in unless a stored preference says not to ask. A successful sign-in first
 * pushes better local scores to the Normal and Hard boards, then loads the cloud save. A save runs
 * SaveToCloud, then SavedGameOpened, which either reads the cloud copy into
 * GameProgressManager.i.currentGameConfig through ProcessCloudData or commits local bytes and
 * finishes in SavedGameWritten. The processing flag lets only one save open be in flight at a
 * time.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Awake runs; any later instance destroys its own game object.
    /// </summary>
    public static SocialManager i;
	public int timeAttackFirstLeaderboardLine;
	public int timeAttackLeaderboardLine;
	
    //SOCIAL
    [Header("Android")]
    public string androidNormalLeaderboardId;
    public string androidTimeAttackLeaderboard50Id;
    public string androidTimeAttackLeaderboard150Id;
    public string androidHardLeaderboardId;

    [Header("iOS")]
    public string iosNormalLeaderboardId;
    public string iosTimeAttackLeaderboard50Id;
    public string iosTimeAttackLeaderboard150Id;
    public string iosHardLeaderboardId;

	/// <summary>
	/// Working leaderboard IDs used by posting, score sync and the leaderboard UI; Start fills them
	/// from the Android fields.
	/// </summary>
	string normalLeaderboardId;
	string hardLeaderboardId;
	string timeAttackLeaderboard50Id;
	string timeAttackLeaderboard150Id;

	/// <summary>
	/// Copied from SaveToCloud's argument; when true, SavedGameOpened writes local data even if the
	/// cloud play time differs.
	/// </summary>
	public bool forceSave;

	private AchievementsFactory _achievementsFactory;
	private AchievementsHelper _achievementsHelper;

	/// <summary>
	/// Null until Start runs, and UpdateAchievements returns early while it is null.
	/// </summary>
	public AchievementsHelper AchievementsHelper
	{
        get
		{
			return _achievementsHelper;
		}
	}

	public enum Leaderboards
	{
		Normal,
		Hard,
        TimeAttack50,
        TimeAttack150
	}

	void Awake()
	{
		// Unity's object-to-bool conversion treats a destroyed instance as absent, so a
		// replacement can take over.
		if(!SocialManager.i)
		{
			SocialManager.i = this;
			DontDestroyOnLoad(this.gameObject);
		}else{
			Destroy(this.gameObject);
		}

		// Runs in both branches, and the achievements factory must sit on this same game object or
		// UpdateAchievements returns early.
		_achievementsFactory = GetComponent<AchievementsFactory>();
	}

	/// <summary>
	/// True from the moment SaveToCloud opens a save until SavedGameOpened runs; a save requested
	/// in that window is dropped, not queued.
	/// </summary>
	bool processing;

	// Use this for initialization
	void Start ()
	{
		_achievementsHelper = new AchievementsHelper();

        // Reads GameController.i.devBuild, so GameController.i must already exist when Start runs.
        PlayGamesPlatform.DebugLogEnabled = GameController.i.devBuild;

        normalLeaderboardId = androidNormalLeaderboardId;
        hardLeaderboardId = androidHardLeaderboardId;

        timeAttackLeaderboard50Id = androidTimeAttackLeaderboard50Id;
        timeAttackLeaderboard150Id = androidTimeAttackLeaderboard150Id;

		// The flag is set after a failed sign-in and cleared by logout, so Start stops prompting
		// after one failure.
		if(!Prefs.loadDontAskForLogin())
		{
			login ();
		}
	}

	/// <summary>
	/// Opens the save named GameProgressManager.SAVE_NAME, keeping the copy with the longest play
	/// time on conflict, and hands it to LoadGameOpened; when not signed in it calls login, whose
	/// success path calls back here.
	/// </summary>
	public void LoadSaveFromCloud()
	{
		if(Social.localUser.authenticated)
		{
			Debug.Log ("Loading game progress from the cloud.");
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
				GameProgressManager.SAVE_NAME, 
				DataSource.ReadCacheOrNetwork, 
				ConflictResolutionStrategy.UseLongestPlaytime, 
				LoadGameOpened);
		}else{
			login();
		}
	}

	/// <summary>
	/// Treats two spans as equal within 2 ms either way, e.g. 1000 and 1001.5 ms match (difference
	/// -1.5), 1000 and 1003 ms do not (-3).
	/// </summary>
	bool IsEquals(System.TimeSpan t1, System.TimeSpan t2)
	{
		double difference = t1.TotalMilliseconds - t2.TotalMilliseconds;
		if(difference > 2 || difference < -2)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Callback for the open started by SaveToCloud. It clears processing so the next save can
	/// start. If the cloud play time differs from the last known local one and the save is not
	/// forced, it reads the cloud copy and shows the popup instead of writing. Where nothing is
	/// written it hides the cloud icon itself.
	/// </summary>
	public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		// Cleared first so that every outcome below, including failure, ends the in-flight state.
		processing = false;

		// Writing is skipped only when the save is not forced, the metadata has a description, and
		// cloud play time differs from LastPlayingTime by more than 2 ms; a save with no
		// description goes straight to writing.
		if (status == SavedGameRequestStatus.Success) {

			//LOAD
			if(!forceSave
				&& game != null
				&& game.Description != null
			    && !IsEquals(game.TotalTimePlayed, GameProgressManager.i.LastPlayingTime))
			{
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (_status, _data) => 
					ProcessCloudData(_status, _data)
				);
				// ReadBinaryData completes asynchronously, so currentGameConfig is filled by
				// ProcessCloudData only after this method returns.
				GameProgressManager.i.lastConfigPlayTime = game.TotalTimePlayed;
				GameProgressManager.i.showCloudInfoPopup(game.Description);
				// Nothing is written, so no commit callback hides the cloud icon.
				if(GameController.i != null)
				{
					GameController.i.cloudSaveIcon.gameObject.SetActive(false);
				}
				return;
			}

			//SAVE
			SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(GameProgressManager.i.TotalPlayingTime)
				.WithUpdatedDescription("Level " + LevelManager.i.CurrentLevel.levelNo + " saved " + DateTime.Now.ToString());

			// The played time set in the metadata above is what later opens read back as
			// TotalTimePlayed for the 2 ms comparison.
			byte[] savedData = GameProgressManager.i.ToBytes();

			// The commit result goes to SavedGameWritten, which hides the cloud icon shown by
			// SaveToCloud.
			SavedGameMetadataUpdate updatedMetadata = builder.Build();
			((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData, SavedGameWritten);
		}else{
			Debug.LogWarning("Error opening game: " + status);
			if(GameController.i != null)
			{
				GameController.i.cloudSaveIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// On success it always reads the cloud data; the popup appears only when loadConfigFromCloud
	/// is still false and play times differ by more than 2 ms.
	/// </summary>
	public void LoadGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {

			if(!GameProgressManager.i.loadConfigFromCloud
				&& game != null
				&& game.Description != null
			    && !IsEquals(game.TotalTimePlayed, GameProgressManager.i.LastPlayingTime))
			{
				GameProgressManager.i.lastConfigPlayTime = game.TotalTimePlayed;
				GameProgressManager.i.showCloudInfoPopup(game.Description);
			}

			((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (_status, _data) => 
				ProcessCloudData(_status, _data)
			);
		}else{
			Debug.LogWarning("Error opening game: " + status);
		}
		// Set on every call, even after a failed open, so later loads skip the popup until logout
		// clears it.
		GameProgressManager.i.loadConfigFromCloud = true;
	}

	/// <summary>
	/// Decodes the bytes as text with Encoding.Default into currentGameConfig; null data keeps the
	/// previous config, and a failed read only logs.
	/// </summary>
	public void ProcessCloudData(SavedGameRequestStatus status, byte[] data) {
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log("SaveGameLoaded, success="+status  );

			if(data != null)
			{
				GameProgressManager.i.currentGameConfig = Encoding.Default.GetString(data);
			}
		} else {
			Debug.LogWarning("Error reading game: " + status);
		}
	}

	/// <summary>
	/// Hides the cloud icon whatever the status; on success the log reads game.Description.
	/// </summary>
	public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game){
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log("Game " + game.Description + " written");
		}
		else {
			Debug.LogWarning("Error saving game: " + status);
		}

		if(GameController.i != null)
		{
			GameController.i.cloudSaveIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing while a save is in flight, when not signed in, or when
	/// GameProgressManager.i.canSave() is false; unlike loading, it never starts a sign-in.
	/// </summary>
	public void SaveToCloud(string filename, bool forceSave)
	{
		if(processing)
		{
			return;
		}

		if(Social.localUser.authenticated && GameProgressManager.i.canSave())
		{
			// The parameter shadows the field of the same name, so the field needs this.
			this.forceSave = forceSave;
			processing = true;
			Debug.Log ("Saving progress to the cloud...");
			if(GameController.i != null)
			{
				GameController.i.cloudSaveIcon.gameObject.SetActive(true);
			}
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
				filename, 
				DataSource.ReadCacheOrNetwork, 
				ConflictResolutionStrategy.UseLongestPlaytime, 
				SavedGameOpened);
		}
	}
		
	public void login()
	{
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);

        // Activation makes Play Games the Social.Active platform, which the casts of Social.Active
        // to PlayGamesPlatform elsewhere depend on.
        PlayGamesPlatform.Activate();

        // Authenticate and register a ProcessAuthentication callback
        // This call needs to be made before we can proceed to other calls in the Social API
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                updateLeaderboardScore();
                LoadSaveFromCloud();

				Console.i.log("Auth to social success");
            }
            else
            {
                Console.i.log("Auth to social failed");
            }
			
			if(!success)
			{
				// Makes Start skip the automatic sign-in on later launches; logout resets it.
				Prefs.saveDontAskForLogin(true);
			}
        });
	}

	public void logout()
	{
		if(Social.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.SignOut();
			Prefs.saveDontAskForLogin(false);
			GameProgressManager.i.loadConfigFromCloud = false;
		}
	}

	/// <summary>
	/// Only the Normal and Hard boards are synced; for each, the player's score on the board is
	/// loaded and the local best is posted only if higher, e.g. local 120 against board 100 posts
	/// 120.
	/// </summary>
	private void updateLeaderboardScore()
	{
        List<LeaderboardHelper> leaderboardsHelpers = new List<LeaderboardHelper>
        {
            new LeaderboardHelper(normalLeaderboardId, GameModel.GameMode.Normal, Leaderboards.Normal),
            new LeaderboardHelper(hardLeaderboardId, GameModel.GameMode.Hard, Leaderboards.Hard)
		};

        leaderboardsHelpers.ForEach(leaderboard =>
        {
            ILeaderboard lb = Social.CreateLeaderboard();
            lb.id = leaderboard.leaderboardId;
            lb.LoadScores(result =>
            {
                if (result)
                {
                    // The board score is a long; it is narrowed to int for the comparison.
                    var localUserScore = (int)lb.localUserScore.value;
                    if (leaderboard.bestLocalScore > localUserScore)
                    {
                        postLeaderboardScore(leaderboard.bestLocalScore, leaderboard.leaderboardsType);
                    }
                }
            });
        });
	}

	/// <summary>
	/// Shows the list of every board, unlike the overload that opens one board.
	/// </summary>
	public void openLeaderboards()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}else{
			login();
		}
	}

	public void openLeaderboards(GameModel.GameMode gameMode)
	{
		if(Social.localUser.authenticated)
		{
            string leaderboardId;

            // TimeAttack opens the 50 board; Normal and any other mode fall through to the normal
            // board.
            switch (gameMode)
            {
                case GameModel.GameMode.Hard:
                    leaderboardId = hardLeaderboardId;
                    break;
                case GameModel.GameMode.TimeAttack:
                    leaderboardId = timeAttackLeaderboard50Id;
                    break;
                case GameModel.GameMode.Normal:
                default:
                    leaderboardId = normalLeaderboardId;
                    break;
            }

            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
		}else{
			login();
		}
	}

	public void openAchievements()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}else{
			login();
		}
	}

	/// <summary>
	/// Returns before anything in dev builds; an unmatched enum value uses the normal board, and
	/// when not signed in the score is silently dropped.
	/// </summary>
	public void postLeaderboardScore(int score, Leaderboards leaderboard)
	{
        string leaderboardId;

        if (GameController.i.devBuild == true)
        {
            return;
        }

        switch (leaderboard)
        {
            case Leaderboards.Normal:
            default:
                leaderboardId = normalLeaderboardId;
                break;
            case Leaderboards.TimeAttack50:
                leaderboardId = timeAttackLeaderboard50Id;
                break;
            case Leaderboards.TimeAttack150:
                leaderboardId = timeAttackLeaderboard150Id;
                break;
            case Leaderboards.Hard:
                leaderboardId = hardLeaderboardId;
                break;
        }

        if (Social.localUser.authenticated)
		{
			Social.ReportScore(score, leaderboardId, success => {
	            if (success) {
                     Console.i.log("Score " + score + " submited to leaderboard " + leaderboardId);
	            } else {
	                Console.i.log("Error submitting score to leaderboard " + leaderboardId);
	            }
	        });
		}
	}

	/// <summary>
	/// With updateValue, valueToAdd is added to the stored counter and the running total is used;
	/// otherwise valueToAdd is taken as the absolute value. Each not yet unlocked achievement of
	/// the category is then reported if it is incremental or its threshold is met, e.g. threshold
	/// 10 skips 7 and reports 12.
	/// </summary>
	public void UpdateAchievements(AchievementEventType achievementType, bool updateValue = false, int valueToAdd = 1)
	{
		if(_achievementsHelper == null || _achievementsFactory == null)
		{
            return;
		}

		List<AchievementModel> currentAchievementList = new List<AchievementModel>();
		int currentAchievementValue = 0;
		if(updateValue)
		{
			_achievementsHelper.IncreaseAchievementValue(achievementType, valueToAdd);
			currentAchievementValue = _achievementsHelper.GetCurrentValueByType(achievementType);
		}
		else
		{
			currentAchievementValue = valueToAdd;
		}
		
		if(_achievementsFactory.achievementByCategory.ContainsKey(achievementType))
		{
			currentAchievementList.AddRange(_achievementsFactory.achievementByCategory[achievementType]);
		}

        currentAchievementList.ForEach(currentAchievement =>
        {
            if (!currentAchievement.status && (currentAchievement.incremental || currentAchievement.value <= currentAchievementValue))
            {
                ReportAchievementProgress(currentAchievement, currentAchievementValue);
            }
        });
	}

	private void ReportAchievementProgress(AchievementModel achievementModel, float currentValue)
	{
		if (Social.localUser.authenticated)
		{
			string achievementId = achievementModel.getAchievementId();
			// Percentage of the threshold reached, capped at 100: threshold 10 with value 4 gives
			// 40, and any value at or above 10 gives 100.
			float achievementProgressPercentage = achievementModel.value > currentValue ? Mathf.Clamp(currentValue*100/achievementModel.value, 0, 100) : 100;
			if(achievementModel.incremental)
			{
				// Steps are capped at the threshold; the status flag is set only after a
				// successful call whose step reaches it, so later updates skip the achievement.
				int step = Mathf.Min((int)currentValue, achievementModel.value);
				PlayGamesPlatform.Instance.SetStepsAtLeast(achievementId, step, success =>
				{
					if(success && step >= achievementModel.value) 
					{
						_achievementsFactory.achievementDict[achievementId].status = true;
					}                
				});
			} else {
				Social.ReportProgress(achievementId, achievementProgressPercentage, result => {
	            	if (result && currentValue >= achievementModel.value) 
					{
						// The ID must be a key of achievementDict, or the indexer throws inside
						// the callback.
						_achievementsFactory.achievementDict[achievementId].status = true;
	            	}
	        	});
			}
		}
	}
}
