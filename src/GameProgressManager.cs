/*
 * Mirrors the game's saved preferences into an in-memory key-value store that can be turned into a
 * JSON string, and writes such a string back into the preferences before restarting the game. On
 * Start the singleton seeds a running play timer from the stored value, then copies each
 * preference into storage through SaveValue. Saving is allowed only after that copy finishes, only
 * while cloud config loading is enabled, and not while an info popup is pending for a loaded
 * config. ToString and ToBytes turn storage into JSON, and LoadFromCloudSave reads the same keys
 * back into Prefs, destroys the registered persistent objects and loads the loading scene.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameProgressManager : MonoBehaviour
{
    /// <summary>
    /// The single kept instance, set in Awake; later copies destroy themselves.
    /// </summary>
    public static GameProgressManager i;

    /// <summary>
    /// Persistent objects that LoadFromCloudSave cleans up and destroys before reloading; GameStats
    /// registers itself here. This manager never adds itself, so it survives the reload.
    /// </summary>
    public static List<GameObject> objectToDestroy = new List<GameObject>();

    public string currentGameConfig;
    private bool  _showInfoPopup;

    /// <summary>
    /// Snapshot of preference values keyed by the same names LoadFromCloudSave reads back. Values
    /// are boxed, so a key can hold an int, long, bool or string.
    /// </summary>
    public Dictionary<string, object> storage = new Dictionary<string, object>();
    public static string SAVE_NAME = "jj_save";

    private void Awake()
    {
        // The first instance is kept across scene loads. Any later instance, such as one placed in
        // a reloaded scene, is destroyed, so the kept instance's fields and storage carry over.
        if (!i) {
            i = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The timer is seeded before Init, so Update adds to the stored total rather than starting
        // from zero.
        playingTime = LastPlayingTime;

        Init();
    }

    private TimeSpan playingTime;

    public TimeSpan LastPlayingTime
    {
        get
        {
            // The stored string is parsed as a double and treated as milliseconds; double.Parse
            // throws if it is not numeric. For example "90000" gives 90 seconds, and "-5" is
            // clamped to zero.
            double timeInSeconds = double.Parse(Prefs.loadPlayingTime());
            return TimeSpan.FromMilliseconds(timeInSeconds > 0 ? timeInSeconds : 0);
        }
    }
    public TimeSpan TotalPlayingTime
    {
        get
        {
            // Each read writes the current in-memory time to prefs as a millisecond string, so
            // reading this property also persists it.
            Prefs.savePlayingTime(playingTime.TotalMilliseconds.ToString());
            return playingTime;
        }
    }

    public void clearCurrentLoadData()
    {
        // With the popup flag off and the config emptied, the popup check in canSave no longer
        // blocks saving.
        showInfoPopup = false;
        currentGameConfig = String.Empty;
    }

    /// <summary>
    /// Write-only; the flag is read only by canSave.
    /// </summary>
    public bool showInfoPopup
    {
        set {
            _showInfoPopup = value;
        }
    }

    public TimeSpan lastConfigPlayTime;
    private bool init;
    public bool loadConfigFromCloud;
    public TimeSpan testSpan;

    public bool canSave()
    {
        // Until Init has copied every preference, storage is incomplete, so saving is refused;
        // loadConfigFromCloud must also be set from outside.
        if (!init || !loadConfigFromCloud)
        {
            return false;
        }

        // Blocks saving only when both the popup flag is on and a loaded config string is present.
        if (_showInfoPopup && currentGameConfig.Length > 0)
        {
            return false;
        }

        return true;
    }

    public void showCloudInfoPopup(string lastSaveData)
    {
        // The game is paused only when a game mode is set; the load/save view is shown either way.
        if (!GameModel.isUndefinedGame())
        {
            GameController.i.pauseGame();
        }
        GameController.i.menuController.loadSaveView.show(lastSaveData);
    }

    private void Init()
    {
        // Each key written here must match the key LoadFromCloudSave reads, or the value will not
        // survive a round trip through the cloud.
        SaveValue(Prefs.LAST_SPECIAL_OFFER_TIME, Prefs.loadLastSpecialOfferTime(DateTime.Now.AddHours(72).Ticks));

        SaveValue(Prefs.BOOST_COUNT, Prefs.loadBoostCount(0));
        SaveValue(Prefs.GAME_WITOUTH_GAME_OVER_POPUP_COUNT, Prefs.loadGamesWithoutGameOverPopup());
        SaveValue(Prefs.DIAMONDS, Prefs.loadDiamonds());
        SaveValue(Prefs.USER_XP, Prefs.loadXp());
        SaveValue(Prefs.GIVE_LEVEL_REWARD, Prefs.loadGiveLevelReward());
        SaveValue(Prefs.SHIELD_COUNT, Prefs.loadShieldCount());
        SaveValue(Prefs.TIME_RECORDS, Prefs.loadTimeRecords());
        SaveValue(Prefs.APP42_PLAYER_NAME, Prefs.loadApp42PlayerName());
        SaveValue(Prefs.FIRST_GAME_LAUNCH_TIME, Prefs.loadFirstGameLaunchTime());
        SaveValue(Prefs.ASK_FOR_CONTROL_METHOD, Prefs.loadAskForControlMethod());
        SaveValue(Prefs.INPUT_MODE, Prefs.loadInputMode());
        SaveValue(Prefs.LOCAL_NOTIFICATIONS_STATE, Prefs.loadLocalNotificationsState());
        SaveValue(Prefs.PENDING_ORDER, Prefs.loadPendingOrder());
        SaveValue(Prefs.FIRST_REWARD_RECEIVED, Prefs.loadFirstRewardReceived());

        // List-type entries are copied only if the pref exists, so a missing list adds no key to
        // storage and none to the JSON.
        if (PlayerPrefs.HasKey(Prefs.NOTIFICATION_MESSAGES))
        {
            SaveValue(Prefs.NOTIFICATION_MESSAGES, Prefs.loadNotificationMessagesAsString());
        }
        
        SaveValue(Prefs.DONT_ASK_FOR_LOGIN, Prefs.loadDontAskForLogin());

        SaveValue(Prefs.UNLOCK_TIME_ATTACK_SHOW, Prefs.loadShowUnlockTimeAttack());
        SaveValue(Prefs.UNLOCK_TIME_ATTACK_PROGRESS, Prefs.loadUnlockTimeAttackProgres());
        SaveValue(Prefs.UNLOCK_TIME_ATTACK, Prefs.loadUnlockTimeAttack());

        SaveValue(Prefs.UNLOCK_HARD_MODE_SHOW, Prefs.loadShowUnlockHardMode());
        SaveValue(Prefs.UNLOCK_HARD_MODE_PROGRESS, Prefs.loadUnlockHardModeProgres());
        SaveValue(Prefs.UNLOCK_HARD_MODE, Prefs.loadUnlockHardMode());

        SaveValue(Prefs.NEXT_GIFT_TIMESTAMP, Prefs.loadNextGiftTimestamp());
        SaveValue(Prefs.TWITTER_GIFT_RECEIVED, Prefs.loadTwitterGiftReceived());
        SaveValue(Prefs.FACEBOOK_GIFT_RECEIVED, Prefs.loadFacebookGiftReceived());

        // The sound states are stored as ints, so they serialize as numbers and can be cast back
        // from AsInt on load.
        SaveValue(Prefs.SOUND_STATE, (int) Prefs.loadSoundState());
        SaveValue(Prefs.MUSIC_STATE, (int) Prefs.loadMusicState());
        if (PlayerPrefs.HasKey(Prefs.UNLOCKED_TRAILS)) {
            SaveValue(Prefs.UNLOCKED_TRAILS, Prefs.loadUnlockedTrailsAsString());
        }
        if (PlayerPrefs.HasKey(Prefs.UNLOCKED_SHIELDS)) {
            SaveValue(Prefs.UNLOCKED_SHIELDS, Prefs.loadUnlockedShieldsAsString());
        }
        if (PlayerPrefs.HasKey(Prefs.UNLOCKED_CHARACTERS)) {
            SaveValue(Prefs.UNLOCKED_CHARACTERS, Prefs.loadUnlockedCharactersAsString());
        }
        if (PlayerPrefs.HasKey(Prefs.BOUGHT_PACK)) {
            SaveValue(Prefs.BOUGHT_PACK, Prefs.loadBoughtCharacterPackAsString());
        }

        SaveValue(Prefs.SELECTED_TRAIL, Prefs.loadSelectedTrailId(0));
        SaveValue(Prefs.SELECTED_SHIELD, Prefs.loadSelectedShieldId(0));
        SaveValue(Prefs.SELECTED_CHARACTER, Prefs.loadSelectedCharacterId(1));

        SaveValue(Prefs.FIRST_RUN, Prefs.loadFirstRun());
        SaveValue(Prefs.PREMIUM, Prefs.loadPremium());
        SaveValue(Prefs.VISITED_MAIN_MENU, Prefs.loadVisitedMainMenu());
        SaveValue(Prefs.RATE_US_AVAILABLE, Prefs.loadRateUsAvailable());
        SaveValue(Prefs.SHOW_SPECIAL_OFFER_POPUP, Prefs.loadShowSpecialOfferPopup());
        SaveValue(Prefs.FACEBOOK_LOGIN_STATUS, Prefs.loadFacebookLoginStatus());
        SaveValue(Prefs.GALAXY_BONUS_RECEIVED, Prefs.loadGalaxyBonusReceived());

        //save tutorial steps
        for (int i = 0; i < TutorialManager.i.steps.Length; i++)
        {
            // Step ids are used directly as keys, so TutorialManager.i must already be set up when
            // Start runs.
            SaveValue(TutorialManager.i.steps[i].tutorialId, Prefs.loadTutorialStepState(TutorialManager.i.steps[i].tutorialId));
        }

        //save mission achievements
        for (int i = 0; i < MissionManager.i.missions.Length; i++)
        {
            // Mission ids are also raw keys and share the JSON namespace with the Prefs constants.
            SaveValue(MissionManager.i.missions[i].missionId, Prefs.loadMissionProgress(MissionManager.i.missions[i].missionId));
        }
        
        SaveValue(Prefs.COLLECTED_MISSIONS, Prefs.loadCollectedMissions());

        //save skills
        string[] skillIds = new string[] { "shield", "boost", "zoom", "magnet", "diamond_rush", "bomb", "backpack" };
        foreach (var skillId in skillIds)
        {
            // This skill list is repeated in LoadFromCloudSave; both lists must name the same
            // skills.
            SaveValue(Prefs.SKILL_LEVEL_PREFIX + skillId, Prefs.loadSkillLevel(skillId));
        }
        
        SaveValue(Prefs.SKILL_BOOST_TIMESTAMP, Prefs.loadSkillsBoostTimestamp());

        // save highscore
        SaveValue(Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Normal, Prefs.loadHighscore(GameModel.GameMode.Normal));
        // Each highscore key is the prefix plus the enum's int value, the same form
        // LoadFromCloudSave builds.
        SaveValue(Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Hard, Prefs.loadHighscore(GameModel.GameMode.Hard));
        
        AchievementsHelper.SaveAchievementProgressToCloud();

        SaveValue(Prefs.PLAYING_TIME, Prefs.loadPlayingTime());

        // Set last, so canSave stays false if any step above throws.
        init = true;
    }

    bool HasKey(JSONNode json, string key)
    {
        // SimpleJSON's indexer returns a node for a missing key that compares equal to null, so
        // this tests for presence without throwing.
        return json[key] != null;
    }

    private void Update()
    {
        // Time.deltaTime is scaled time, so the counter follows Time.timeScale.
        playingTime += TimeSpan.FromSeconds(Time.deltaTime);
    }

    /// <summary>
    /// Wipes all prefs once the JSON has parsed; a text that does not parse throws and changes
    /// nothing. Any key absent from the JSON, or a launch or gift time that is not a number, falls
    /// back to its default instead of keeping the local value. Autosave stays off until every value
    /// is written, and then one explicit PlayerPrefs.Save flushes them.
    /// </summary>
    public void LoadFromCloudSave(string jsonFile)
    {
        JSONNode json = JSON.Parse(jsonFile);

        Prefs.DeleteAll();
        Prefs.autosave = false;

        
        if (HasKey(json, Prefs.NOTIFICATION_MESSAGES))
        {
            Prefs.saveNotificationMessagesAsString(json[Prefs.NOTIFICATION_MESSAGES].Value);
        }

        if (HasKey(json, Prefs.UNLOCKED_TRAILS))
        {
            Prefs.saveUnlockedTrailsAsString(json[Prefs.UNLOCKED_TRAILS].Value);
        }

        if (HasKey(json, Prefs.UNLOCKED_SHIELDS))
        {
            Prefs.saveUnlockedShieldsAsString(json[Prefs.UNLOCKED_SHIELDS].Value);
        }

        if (HasKey(json, Prefs.UNLOCKED_CHARACTERS))
        {
            Prefs.saveUnlockedCharactersAsString(json[Prefs.UNLOCKED_CHARACTERS].Value);
        }

        if (HasKey(json, Prefs.BOUGHT_PACK))
        {
            Prefs.saveBoughtCharacterPackAsString(json[Prefs.BOUGHT_PACK].Value);
        }

        
        


        if (HasKey(json, Prefs.LAST_SPECIAL_OFFER_TIME))
        {
            // Unlike the launch and gift times, this uses long.Parse, so a non-numeric value
            // throws after prefs were already deleted.
            Prefs.saveLastSpecialOfferTime(long.Parse(json[Prefs.LAST_SPECIAL_OFFER_TIME]));
        }

        if (HasKey(json, Prefs.BOOST_COUNT))
        {
            Prefs.saveBoostCount(json[Prefs.BOOST_COUNT].AsInt);
        }

        if (HasKey(json, Prefs.GAME_WITOUTH_GAME_OVER_POPUP_COUNT))
        {
            Prefs.saveGamesWithoutGameOverPopup(json[Prefs.GAME_WITOUTH_GAME_OVER_POPUP_COUNT].AsInt);
        }

        if (HasKey(json, Prefs.DIAMONDS))
        {
            Prefs.saveDiamonds(json[Prefs.DIAMONDS].AsInt);
        }

        if (HasKey(json, Prefs.USER_XP))
        {
            Prefs.saveXp(json[Prefs.USER_XP].AsInt);
        }

        if (HasKey(json, Prefs.GIVE_LEVEL_REWARD))
        {
            Prefs.saveGiveLevelReward(json[Prefs.GIVE_LEVEL_REWARD].AsInt);
        }

        if (HasKey(json, Prefs.SHIELD_COUNT))
        {
            Prefs.saveShieldCount(json[Prefs.SHIELD_COUNT].AsInt);
        }

        if (HasKey(json, Prefs.TIME_RECORDS))
        {
            Prefs.saveTimeRecords(json[Prefs.TIME_RECORDS].Value);
        }

        if (HasKey(json, Prefs.APP42_PLAYER_NAME))
        {
            Prefs.saveApp42PlayerName(json[Prefs.APP42_PLAYER_NAME].Value);
        }

        if (HasKey(json, Prefs.FIRST_GAME_LAUNCH_TIME) && long.TryParse(json[Prefs.FIRST_GAME_LAUNCH_TIME], out long launchTime))
        {
            Prefs.saveFirstGameLaunchTime(launchTime);
        }

        if (HasKey(json, Prefs.ASK_FOR_CONTROL_METHOD))
        {
            Prefs.saveAskForControlMethod(json[Prefs.ASK_FOR_CONTROL_METHOD].AsInt);
        }

        if (HasKey(json, Prefs.INPUT_MODE))
        {
            Prefs.saveInputMode(json[Prefs.INPUT_MODE].AsInt);
        }

        if (HasKey(json, Prefs.LOCAL_NOTIFICATIONS_STATE))
        {
            Prefs.saveLocalNotificationsState(json[Prefs.LOCAL_NOTIFICATIONS_STATE].AsInt);
        }

        if (HasKey(json, Prefs.PENDING_ORDER))
        {
            Prefs.savePendingOrder(json[Prefs.PENDING_ORDER].AsInt);
        }

        if (HasKey(json, Prefs.FIRST_REWARD_RECEIVED))
        {
            Prefs.saveFirstRewardReceived(json[Prefs.FIRST_REWARD_RECEIVED].AsBool);
        }

        if (HasKey(json, Prefs.DONT_ASK_FOR_LOGIN))
        {
            Prefs.saveDontAskForLogin(json[Prefs.DONT_ASK_FOR_LOGIN].AsBool);
        }

        if (HasKey(json, Prefs.UNLOCK_TIME_ATTACK_SHOW))
        {
            Prefs.saveShowUnlockTimeAttack(json[Prefs.UNLOCK_TIME_ATTACK_SHOW].AsBool);
        }

        if (HasKey(json, Prefs.UNLOCK_TIME_ATTACK_PROGRESS))
        {
            // The time attack progress is read as a float, while the hard mode progress below is
            // read as an int.
            Prefs.saveUnlockTimeAttackProgress(json[Prefs.UNLOCK_TIME_ATTACK_PROGRESS].AsFloat);
        }

        if (HasKey(json, Prefs.UNLOCK_TIME_ATTACK))
        {
            Prefs.saveUnlockTimeAttack(json[Prefs.UNLOCK_TIME_ATTACK].AsBool);
        }

        if (HasKey(json, Prefs.UNLOCK_HARD_MODE))
        {
            Prefs.saveUnlockHardMode(json[Prefs.UNLOCK_HARD_MODE].AsBool);
        }

        if (HasKey(json, Prefs.UNLOCK_HARD_MODE_PROGRESS))
        {
            Prefs.saveUnlockHardModeProgress(json[Prefs.UNLOCK_HARD_MODE_PROGRESS].AsInt);
        }

        if (HasKey(json, Prefs.UNLOCK_HARD_MODE_SHOW))
        {
            Prefs.saveShowUnlockHardMode(json[Prefs.UNLOCK_HARD_MODE_SHOW].AsBool);
        }

        if (HasKey(json, Prefs.NEXT_GIFT_TIMESTAMP) && long.TryParse(json[Prefs.NEXT_GIFT_TIMESTAMP], out long giftTime))
        {
            Prefs.saveNextGiftTimestamp(giftTime);
        }

        if (HasKey(json, Prefs.TWITTER_GIFT_RECEIVED))
        {
            Prefs.saveTwitterGiftReceived(json[Prefs.TWITTER_GIFT_RECEIVED].AsBool);
        }

        if (HasKey(json, Prefs.FACEBOOK_GIFT_RECEIVED))
        {
            Prefs.saveFacebookGiftReceived(json[Prefs.FACEBOOK_GIFT_RECEIVED].AsBool);
        }

        if (HasKey(json, Prefs.SOUND_STATE))
        {
            Prefs.saveSoundState((SoundModel.SoundState)json[Prefs.SOUND_STATE].AsInt);
        }
        
        if (HasKey(json, Prefs.MUSIC_STATE))
        {
            Prefs.saveMusicState((SoundModel.SoundState)json[Prefs.MUSIC_STATE].AsInt);
        }

        if (HasKey(json, Prefs.SELECTED_TRAIL))
        {
            Prefs.saveSelectedTrailId(json[Prefs.SELECTED_TRAIL].AsInt);
        }

        if (HasKey(json, Prefs.SELECTED_SHIELD))
        {
            Prefs.saveSelectedShieldId(json[Prefs.SELECTED_SHIELD].AsInt);
        }

        if (HasKey(json, Prefs.SELECTED_CHARACTER))
        {
            Prefs.saveSelectedCharacterId(json[Prefs.SELECTED_CHARACTER].AsInt);
        }

        if (HasKey(json, Prefs.FIRST_RUN))
        {
            Prefs.saveFirstRun(json[Prefs.FIRST_RUN].AsInt);
        }

        if (HasKey(json, Prefs.PREMIUM))
        {
            Prefs.savePremium(json[Prefs.PREMIUM].AsBool);
        }

        if (HasKey(json, Prefs.VISITED_MAIN_MENU))
        {
            Prefs.saveVisitedMainMenu(json[Prefs.VISITED_MAIN_MENU].AsBool);
        }

        if (HasKey(json, Prefs.RATE_US_AVAILABLE))
        {
            Prefs.saveRateUsAvailable(json[Prefs.RATE_US_AVAILABLE].AsBool);
        }

        if (HasKey(json, Prefs.SHOW_SPECIAL_OFFER_POPUP))
        {
            Prefs.saveShowSpecialOfferPopup(json[Prefs.SHOW_SPECIAL_OFFER_POPUP].AsBool);
        }

        if (HasKey(json, Prefs.FACEBOOK_LOGIN_STATUS))
        {
            Prefs.saveFacebookLoginStatus(json[Prefs.FACEBOOK_LOGIN_STATUS].AsBool);
        }

        if (HasKey(json, Prefs.GALAXY_BONUS_RECEIVED))
        {
            Prefs.saveGalaxyBonusReceived(json[Prefs.GALAXY_BONUS_RECEIVED].AsBool);
        }

        // Only these achievement ids are restored; any other id present in the JSON is ignored.
        int[] achievementIds = new int[]
        {
            2,3,4,5,6,7,8,9,11
        };

        foreach (int achievementId in achievementIds)
        {
            if (HasKey(json, Prefs.ACHIEVEMENT_CATEGORY_PREFIX + achievementId))
            {
                Prefs.saveAchievementProgress(achievementId, json[Prefs.ACHIEVEMENT_CATEGORY_PREFIX + achievementId].AsInt);
            }
        }
        
        for (int i = 0; i < TutorialManager.i.steps.Length; i++)
        {
            string key = TutorialManager.i.steps[i].tutorialId;

            if (HasKey(json, key))
            {
                Prefs.saveTutorialStepState(key, json[key].AsBool);
            }
        }

        for (int i = 0; i < MissionManager.i.missions.Length; i++)
        {
            string key = MissionManager.i.missions[i].missionId;

            if (HasKey(json, key))
            {
                Prefs.saveMissionProgress(key, json[key].AsInt);
            }
        }

        if (HasKey(json, Prefs.COLLECTED_MISSIONS))
        {
            Prefs.saveCollectedMissions(json[Prefs.COLLECTED_MISSIONS].Value);
        }

        string[] skillIds = new string[] { "shield", "boost", "zoom", "magnet", "diamond_rush", "bomb", "backpack" };
        foreach (var skillId in skillIds)
        {
            if (HasKey(json, Prefs.SKILL_LEVEL_PREFIX + skillId))
            {
                Prefs.saveSkillLevel(skillId, json[Prefs.SKILL_LEVEL_PREFIX + skillId].AsInt);
            }
        }

        if (HasKey(json, Prefs.SKILL_BOOST_TIMESTAMP))
        {
            Prefs.saveSkillsBoostTimestamp(long.Parse(json[Prefs.SKILL_BOOST_TIMESTAMP]));
        }

        if (HasKey(json, Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Normal))
        {
            Prefs.saveHighscore(GameModel.GameMode.Normal, json[Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Normal].AsInt);
        }

        if (HasKey(json, Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Hard))
        {
            Prefs.saveHighscore(GameModel.GameMode.Hard, json[Prefs.HIGHSCORE_PREFIX + (int)GameModel.GameMode.Hard].AsInt);
        }

        // Play time is restored from lastConfigPlayTime, which is set outside this method, and not
        // from the JSON PLAYING_TIME key. For example, 2 minutes is saved as "120000".
        playingTime = TimeSpan.FromMilliseconds(lastConfigPlayTime.TotalMilliseconds);
        Prefs.savePlayingTime(playingTime.TotalMilliseconds.ToString());

        // Autosave is turned back on only after every key is written, and the explicit Save
        // flushes the whole restored set at once.
        Prefs.autosave = true;
        PlayerPrefs.Save();

        // Each entry is taken from the front: Clean runs first if the object has an IDestroyObject
        // component, then Destroy, whose effect Unity defers to the end of the frame. The loop
        // ends when the static list is empty.
        while (objectToDestroy.Count > 0)
        {
            if (objectToDestroy[0].GetComponent<IDestroyObject>() != null)
            {
                objectToDestroy[0].GetComponent<IDestroyObject>().Clean();
            }

            Destroy(objectToDestroy[0]);
            objectToDestroy.RemoveAt(0);
        }

        // Resetting the model and loading the loading scene restarts the game on the new prefs,
        // and the persistent objects are recreated there.
        GameModel.reset();
        SceneManager.LoadScene("loading");
    }

    /// <summary>
    /// Adds the key or overwrites its value, so calling it again for the same key keeps one entry
    /// with the latest value.
    /// </summary>
    public void SaveValue<T>(string prefsName, T value)
    {
        if (!storage.ContainsKey(prefsName)) {
            storage.Add(prefsName, value);
        }
        else
        {
            storage[prefsName] = value;
        }
    }

    public T LoadValue<T>(string prefsName) {
        // Throws if the key is absent. Otherwise Convert.ChangeType converts the boxed value, for
        // example a stored int 5 read as long, or the string "5" read as int.
        return (T)Convert.ChangeType(storage[prefsName], typeof(T));
    }

    public byte[] ToBytes() {
        // Encodes the JSON text with the platform's default encoding.
        return System.Text.Encoding.Default.GetBytes(ToString());
    }
    
    public override string ToString() {
        JSONClass ourData = new JSONClass();

        foreach ( string key in storage.Keys ) {
            // Every value becomes its ToString text, so the JSON holds only strings. A bool
            // becomes "True" or "False", and the load side parses these back with AsInt, AsBool or
            // long.Parse.
            ourData.Add(key, storage[key].ToString());
        }

        return ourData.ToString();
    }
}
