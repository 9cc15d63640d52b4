/*
 * Stores the game's local settings and progress as key/value pairs in Unity PlayerPrefs, with
 * PlayerPrefsX handling the types PlayerPrefs lacks (bool, long, arrays). Each value has a static
 * key string plus a load/save pair. Most save methods write locally, then call Autosave, then send
 * the same key and value to GameProgressManager.i.SaveValue. Loads read PlayerPrefs only and never
 * consult GameProgressManager. Array and list saves flush unconditionally and mirror the stored
 * text rather than the list itself.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Static-only class; every member is shared process-wide, so all callers read and write one
/// PlayerPrefs store.
/// </summary>
public class Prefs {

	/// <summary>
	/// Each value below is used both as the local PlayerPrefs key and as the key passed to
	/// GameProgressManager, so editing one makes data saved under the old text unreachable on both
	/// sides.
	/// </summary>
	public static string SELECTED_CHARACTER          = "selected_character";
	public static string UNLOCKED_CHARACTERS         = "unlocked_characters";
	public static string SELECTED_SHIELD             = "selected_shield";
	public static string UNLOCKED_SHIELDS            = "unlocked_shields";
	public static string SELECTED_TRAIL              = "selected_trail";
	public static string UNLOCKED_TRAILS             = "unlocked_trails";
	public static string SOUND_STATE                 = "sound_state";
	public static string MUSIC_STATE                 = "music_state";
	public static string FACEBOOK_GIFT_RECEIVED      = "facebook_gift_received";
	public static string TWITTER_GIFT_RECEIVED       = "twitter_gift_received";
	public static string NEXT_GIFT_TIMESTAMP         = "next_gift_timestamp";
	public static string UNLOCK_HARD_MODE            = "unlock_hard_mode";
	public static string UNLOCK_HARD_MODE_PROGRESS   = "unlock_hard_mode_progress";
	public static string UNLOCK_HARD_MODE_SHOW       = "unlock_hard_mode_show";
	public static string UNLOCK_TIME_ATTACK          = "unlock_time_attack";
	public static string UNLOCK_TIME_ATTACK_PROGRESS = "unlock_time_attack_progress";
	public static string UNLOCK_TIME_ATTACK_SHOW     = "unlock_time_attack_show";
	public static string DONT_ASK_FOR_LOGIN          = "dont_ask_for_login";
	public static string NOTIFICATION_MESSAGES       = "notification_messages";	
	public static string FIRST_REWARD_RECEIVED       = "first_reward_received";	
	public static string PENDING_ORDER               = "pending_order";
	public static string LOCAL_NOTIFICATIONS_STATE   = "local_notifications_state";
	public static string INPUT_MODE                  = "input_mode";
	public static string ASK_FOR_CONTROL_METHOD      = "ask_for_control_method";
	public static string FIRST_GAME_LAUNCH_TIME      = "first_game_launch_time";
	public static string RATE_US_GAME_DELAY_COUNT    = "rate_us_game_delay_count";
	/// <summary>
	/// The field name differs from its stored text; the text "game_without_ads_count" is the actual
	/// key.
	/// </summary>
	public static string GAME_WITOUTH_ADS_COUNT        = "game_without_ads_count";
	public static string GAME_WITOUTH_GAME_OVER_POPUP_COUNT = "game_without_game_over_count";
	public static string VISITED_MAIN_MENU= "visited_main_menu";
	/// <summary>
	/// Prefixes are joined with a suffix at the call site, e.g. skill "speed" is stored under
	/// "skill_level_speed".
	/// </summary>
	public static string SKILL_LEVEL_PREFIX          = "skill_level_";
	public static string SKILL_BOOST_TIMESTAMP       = "skill_boost_timestamp";
	/// <summary>
	/// Combined with the game mode's integer value, so mode 2 gives the key "highscore_2".
	/// </summary>
	public static string HIGHSCORE_PREFIX            = "highscore_";
	public static string ACHIEVEMENT_CATEGORY_PREFIX = "AchievementCategory_";
	public static string TIME_RECORDS                = "time_records";
	public static string SHIELD_COUNT                = "shield_count";
	public static string BOOST_COUNT                 = "boost_count";
	public static string DIAMONDS                    = "diamonds";

	public static string USER_XP = "userXp";
	public static string FIRST_RUN = "first_run";
	public static string GIVE_LEVEL_REWARD = "give_level_reward";
	public static string COLLECTED_MISSIONS = "collected_missions";
    public static string APP42_PLAYER_NAME = "app42PlayerName";
    public static string LAST_SPECIAL_OFFER_TIME = "lastSpecialOfferTime";
    public static string NEXT_AD = "next_ad";
    public static string SHOW_SPECIAL_OFFER_POPUP = "showSpecialOfferPopup";
    public static string PREMIUM = "premium";
    public static string FACEBOOK_LOGIN_STATUS = "facebook_login_status";
    public static string RATE_US_AVAILABLE = "rate_us_available";

    public static string PLAYING_TIME = "playing_time";
    public static string BOUGHT_PACK = "bought_pack";
    public static string STORE_VISITED = "store_visited";
    public static string GALAXY_BONUS_RECEIVED = "galaxy_bonus_received";


    /// <summary>
    /// Global switch read by Autosave: when false, value saves only stage data in PlayerPrefs until
    /// Save is called explicitly, though the array saves below still flush.
    /// </summary>
    public static bool autosave = true;

	/// <summary>
	/// Flushes PlayerPrefs to persistent storage; this is the single place that calls
	/// PlayerPrefs.Save.
	/// </summary>
	public static void Save() {
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Called after nearly every single-value write so that, by default, each change is flushed
	/// immediately.
	/// </summary>
	public static void Autosave() {
		if ( autosave ) {
			Save ();
		}
	}

	/// <summary>
	/// Clears only the local PlayerPrefs store; no call is made to GameProgressManager here, so the
	/// mirrored values are left as they were.
	/// </summary>
	public static void DeleteAll() {
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Returns the raw stored text under the same key the list form uses, or an empty string if
	/// nothing is stored, so callers can copy the unlocked set as one opaque value.
	/// </summary>
	public static string loadUnlockedCharactersAsString() {
		return PlayerPrefs.GetString ( UNLOCKED_CHARACTERS, string.Empty );
	}

	/// <summary>
	/// Writes raw text under the key loadUnlockedCharacters decodes, so the text must be in the
	/// encoding PlayerPrefsX.SetIntArray produces or the list load will not match it.
	/// </summary>
	public static void saveUnlockedCharactersAsString( string characters ) {
        PlayerPrefs.SetString ( UNLOCKED_CHARACTERS, characters );
		Autosave();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_CHARACTERS, characters);
    }

	/// <summary>
	/// Decodes the int array that PlayerPrefsX stored under the key and wraps it in a new list, so
	/// changing the list does not write back until saveUnlockedCharacters is called.
	/// </summary>
	public static List<int> loadUnlockedCharacters() {
		return new List<int> ( PlayerPrefsX.GetIntArray( UNLOCKED_CHARACTERS ) );
	}

	/// <summary>
	/// Unlike the single-value saves, this flushes with Save regardless of the autosave flag, then
	/// reads the key back as a string and mirrors that text, so the remote side holds the same
	/// encoding the AsString methods exchange.
	/// </summary>
	public static void saveUnlockedCharacters( List<int> characters ) {
		PlayerPrefsX.SetIntArray( UNLOCKED_CHARACTERS, characters.ToArray() );
		Save ();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_CHARACTERS, PlayerPrefs.GetString(UNLOCKED_CHARACTERS, string.Empty));
    }

    /// <summary>
    /// Same pattern as saveUnlockedCharacters, but for a string array: encode, flush
    /// unconditionally, then mirror the stored text.
    /// </summary>
    public static void saveBoughtCharacterPack(List<string> packs)
    {
        PlayerPrefsX.SetStringArray(BOUGHT_PACK, packs.ToArray());
        Save();
        GameProgressManager.i.SaveValue<string>(BOUGHT_PACK, PlayerPrefs.GetString(BOUGHT_PACK, string.Empty));
    }

    /// <summary>
    /// Raw-text counterpart used to restore the pack list in its stored encoding; it honours the
    /// autosave flag, unlike the list save.
    /// </summary>
    public static void saveBoughtCharacterPackAsString(string packs)
    {
        PlayerPrefs.SetString(BOUGHT_PACK, packs);
        Autosave();
        GameProgressManager.i.SaveValue<string>(BOUGHT_PACK, packs);
    }

    /// <summary>
    /// Returns a fresh list decoded from the stored string array.
    /// </summary>
    public static List<string> loadBoughtCharacterPack()
    {
        return new List<string>(PlayerPrefsX.GetStringArray(BOUGHT_PACK));
    }

    public static string loadBoughtCharacterPackAsString()
    {
        return PlayerPrefs.GetString(BOUGHT_PACK, string.Empty);
    }

	/// <summary>
	/// Stores the id as given; nothing here checks that it appears in the unlocked list.
	/// </summary>
	public static void saveSelectedCharacterId( int id ) {
		PlayerPrefs.SetInt ( SELECTED_CHARACTER, id );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SELECTED_CHARACTER, id);
    }

	/// <summary>
	/// Falls back to the caller's default id when no selection has been saved yet.
	/// </summary>
	public static int loadSelectedCharacterId( int defaultCharacterId ) {
		return PlayerPrefs.GetInt( SELECTED_CHARACTER, defaultCharacterId );
	}

	/// <summary>
	/// Shields follow the same four-method scheme as characters: raw text and decoded list share
	/// one key.
	/// </summary>
	public static string loadUnlockedShieldsAsString() {
		return PlayerPrefs.GetString ( UNLOCKED_SHIELDS, string.Empty );
	}

	public static void saveUnlockedShieldsAsString( string shields ) {
        PlayerPrefs.SetString ( UNLOCKED_SHIELDS, shields );
		Autosave();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_SHIELDS, shields);
    }

	public static List<int> loadUnlockedShieldsId() {
		return new List<int> ( PlayerPrefsX.GetIntArray( UNLOCKED_SHIELDS ) );
	}

	/// <summary>
	/// Flushes unconditionally, then mirrors the re-read stored text instead of the list.
	/// </summary>
	public static void saveUnlockedShieldsId( List<int> shields ) {
		PlayerPrefsX.SetIntArray( UNLOCKED_SHIELDS, shields.ToArray() );
		Save ();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_SHIELDS, PlayerPrefs.GetString(UNLOCKED_SHIELDS, string.Empty));
    }

	public static void saveSelectedShieldId( int id ) {
		PlayerPrefs.SetInt ( SELECTED_SHIELD, id );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SELECTED_SHIELD, id);
    }

	public static int loadSelectedShieldId( int defaultId ) {
		return PlayerPrefs.GetInt( SELECTED_SHIELD, defaultId );
	}

	/// <summary>
	/// Trails repeat the character and shield scheme under their own key.
	/// </summary>
	public static string loadUnlockedTrailsAsString() {
		return PlayerPrefs.GetString ( UNLOCKED_TRAILS, string.Empty );
	}
	
	public static void saveUnlockedTrailsAsString( string trails ) {
        PlayerPrefs.SetString ( UNLOCKED_TRAILS, trails );
		Autosave();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_TRAILS, trails);
    }
	
	public static List<int> loadUnlockedTrailsId() {
		return new List<int> ( PlayerPrefsX.GetIntArray( UNLOCKED_TRAILS ) );
	}
	
	/// <summary>
	/// Encodes and flushes the trail list, then mirrors its stored text.
	/// </summary>
	public static void saveUnlockedTrailsId( List<int> trails ) {
		PlayerPrefsX.SetIntArray( UNLOCKED_TRAILS, trails.ToArray() );
		Save ();
        GameProgressManager.i.SaveValue<string>(UNLOCKED_TRAILS, PlayerPrefs.GetString(UNLOCKED_TRAILS, string.Empty));
    }
	
	public static void saveSelectedTrailId( int id ) {
		PlayerPrefs.SetInt ( SELECTED_TRAIL, id );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SELECTED_TRAIL, id);
    }
	
	public static int loadSelectedTrailId( int defaultId  ) {
		return PlayerPrefs.GetInt( SELECTED_TRAIL, defaultId );
	}

	/// <summary>
	/// Key is the prefix plus the skill name; an unsaved skill reads as level 0.
	/// </summary>
	public static int loadSkillLevel( string skillName ) {
		return PlayerPrefs.GetInt ( SKILL_LEVEL_PREFIX + skillName, 0 );
	}
	
	/// <summary>
	/// The skill name must match the one used on load exactly, since it becomes part of the key
	/// both locally and in the mirror.
	/// </summary>
	public static void saveSkillLevel( string skillName, int level ) {
		PlayerPrefs.SetInt ( SKILL_LEVEL_PREFIX + skillName, level );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SKILL_LEVEL_PREFIX + skillName, level);
    }
	
	/// <summary>
	/// Stored through PlayerPrefsX because PlayerPrefs has no long type; 0 means no boost time has
	/// been saved.
	/// </summary>
	public static long loadSkillsBoostTimestamp() {
		return PlayerPrefsX.GetLong ( SKILL_BOOST_TIMESTAMP, 0 );
	}
	
	public static void saveSkillsBoostTimestamp( long timestamp ) {
		PlayerPrefsX.SetLong ( SKILL_BOOST_TIMESTAMP, timestamp );
		Autosave();
        GameProgressManager.i.SaveValue<long>(SKILL_BOOST_TIMESTAMP, timestamp);
    }

	/// <summary>
	/// The enum is stored as its integer value and cast back on load; an absent key yields
	/// SoundState.On.
	/// </summary>
	public static SoundModel.SoundState loadSoundState() {
		return ( SoundModel.SoundState ) PlayerPrefs.GetInt ( SOUND_STATE, (int)SoundModel.SoundState.On );
	}

	/// <summary>
	/// Music keeps its own key and defaults to On on its own, so sound and music can differ.
	/// </summary>
	public static SoundModel.SoundState loadMusicState() {
		return ( SoundModel.SoundState ) PlayerPrefs.GetInt ( MUSIC_STATE, (int)SoundModel.SoundState.On );
	}
	
	/// <summary>
	/// Saves the enum as an int both locally and in the mirror.
	/// </summary>
	public static void saveSoundState( SoundModel.SoundState state ) {
		PlayerPrefs.SetInt ( SOUND_STATE, (int)state );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SOUND_STATE, (int)state);
    }
	
	public static void saveMusicState( SoundModel.SoundState state ) {
		PlayerPrefs.SetInt ( MUSIC_STATE, (int)state );
		Autosave();
        GameProgressManager.i.SaveValue<int>(MUSIC_STATE, (int)state);
    }

	/// <summary>
	/// Defaults to false until a save has happened.
	/// </summary>
	public static bool loadFacebookGiftReceived() {
		return PlayerPrefsX.GetBool ( FACEBOOK_GIFT_RECEIVED, false );
	}
	
	public static void saveFacebookGiftReceived( bool value ) {
		PlayerPrefsX.SetBool ( FACEBOOK_GIFT_RECEIVED, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(FACEBOOK_GIFT_RECEIVED, value);
    }

	public static bool loadTwitterGiftReceived() {
		return PlayerPrefsX.GetBool ( TWITTER_GIFT_RECEIVED, false );
	}
	
	public static void saveTwitterGiftReceived( bool value ) {
		PlayerPrefsX.SetBool ( TWITTER_GIFT_RECEIVED, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(TWITTER_GIFT_RECEIVED, value);
    }

	/// <summary>
	/// With no saved value this returns the current moment in ticks, so a missing timestamp reads
	/// as now, and its value differs on every call until one is saved.
	/// </summary>
	public static long loadNextGiftTimestamp() {
		return PlayerPrefsX.GetLong ( NEXT_GIFT_TIMESTAMP, DateTime.Now.Ticks );
	}
	
	/// <summary>
	/// Expects DateTime ticks, the same unit the load default uses.
	/// </summary>
	public static void saveNextGiftTimestamp( long ticks ) {
		PlayerPrefsX.SetLong( NEXT_GIFT_TIMESTAMP, ticks );
		Autosave();
        GameProgressManager.i.SaveValue<long>(NEXT_GIFT_TIMESTAMP, ticks);
    }

	public static void saveUnlockHardMode( bool value ) {
		PlayerPrefsX.SetBool( UNLOCK_HARD_MODE, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(UNLOCK_HARD_MODE, value);
    }
	
	public static bool loadUnlockHardMode() {
		return PlayerPrefsX.GetBool( UNLOCK_HARD_MODE, false );
	}
	
	/// <summary>
	/// Progress is an int here, while time-attack progress below is a float.
	/// </summary>
	public static void saveUnlockHardModeProgress( int progress ) {
		PlayerPrefs.SetInt( UNLOCK_HARD_MODE_PROGRESS, progress );
		Autosave();
        GameProgressManager.i.SaveValue<int>(UNLOCK_HARD_MODE_PROGRESS, progress);
    }
	
	/// <summary>
	/// Returns 0 when no progress has been saved.
	/// </summary>
	public static int loadUnlockHardModeProgres() {
		return PlayerPrefs.GetInt( UNLOCK_HARD_MODE_PROGRESS, 0 );
	}
	
	public static void saveShowUnlockHardMode( bool show ) {
		PlayerPrefsX.SetBool( UNLOCK_HARD_MODE_SHOW, show );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(UNLOCK_HARD_MODE_SHOW, show);
    }
	
	public static bool loadShowUnlockHardMode() {
		return PlayerPrefsX.GetBool( UNLOCK_HARD_MODE_SHOW, false );
	}

	
	public static void saveUnlockTimeAttack( bool value ) {
		PlayerPrefsX.SetBool( UNLOCK_TIME_ATTACK, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(UNLOCK_TIME_ATTACK, value);
    }
	
	public static bool loadUnlockTimeAttack() {
		return PlayerPrefsX.GetBool( UNLOCK_TIME_ATTACK, false );
	}
	
	/// <summary>
	/// Stored with PlayerPrefs.SetFloat and mirrored as a float.
	/// </summary>
	public static void saveUnlockTimeAttackProgress( float progress ) {
		PlayerPrefs.SetFloat( UNLOCK_TIME_ATTACK_PROGRESS, progress );
		Autosave();
        GameProgressManager.i.SaveValue<float>(UNLOCK_TIME_ATTACK_PROGRESS, progress);
    }
	
	/// <summary>
	/// Reads as 0 when nothing is stored.
	/// </summary>
	public static float loadUnlockTimeAttackProgres() {
		return PlayerPrefs.GetFloat( UNLOCK_TIME_ATTACK_PROGRESS, 0 );
	}
	
	public static void saveShowUnlockTimeAttack( bool show ) {
		PlayerPrefsX.SetBool( UNLOCK_TIME_ATTACK_SHOW, show );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(UNLOCK_TIME_ATTACK_SHOW, show);
    }
	
	public static bool loadShowUnlockTimeAttack() {
		return PlayerPrefsX.GetBool( UNLOCK_TIME_ATTACK_SHOW, false );
	}
	
	public static bool loadDontAskForLogin() {
		return PlayerPrefsX.GetBool( DONT_ASK_FOR_LOGIN, false );
	}
	
	public static void saveDontAskForLogin( bool value ) {
		PlayerPrefsX.SetBool( DONT_ASK_FOR_LOGIN, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(DONT_ASK_FOR_LOGIN, value);
    }

	/// <summary>
	/// Raw-text access to the key that the bool-array methods below encode, letting the whole array
	/// be moved as one string.
	/// </summary>
	public static string loadNotificationMessagesAsString() {
		return PlayerPrefs.GetString ( NOTIFICATION_MESSAGES, string.Empty );
	}

	public static void saveNotificationMessagesAsString( string messages ) {
        PlayerPrefs.SetString ( NOTIFICATION_MESSAGES, messages );
		Autosave();
        GameProgressManager.i.SaveValue<string>(NOTIFICATION_MESSAGES, messages);
    }

	/// <summary>
	/// Passes false and defaultSize through to PlayerPrefsX for when no array is stored; the result
	/// is a new array, not a view of storage.
	/// </summary>
	public static bool[] loadNotificationMessages( int defaultSize ) {
		return PlayerPrefsX.GetBoolArray( NOTIFICATION_MESSAGES, false, defaultSize );
	}
	
	/// <summary>
	/// Flushes unconditionally, then mirrors the encoded text read back from the same key.
	/// </summary>
	public static void saveNotificationMessages( bool[] messages ) {
		PlayerPrefsX.SetBoolArray( NOTIFICATION_MESSAGES, messages );
		Save ();
        GameProgressManager.i.SaveValue<string>(NOTIFICATION_MESSAGES, PlayerPrefs.GetString(NOTIFICATION_MESSAGES, string.Empty));
    }
	
	public static bool loadFirstRewardReceived() {
		return PlayerPrefsX.GetBool( FIRST_REWARD_RECEIVED, false );
	}
	
	public static void saveFirstRewardReceived( bool value ) {
		PlayerPrefsX.SetBool( FIRST_REWARD_RECEIVED, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(FIRST_REWARD_RECEIVED, value);
    }

	/// <summary>
	/// Stores the diamond amount as a single int, so saving again overwrites any earlier pending
	/// amount rather than adding to it.
	/// </summary>
	public static void savePendingOrder( int diamondsAmount ) {
		PlayerPrefs.SetInt ( PENDING_ORDER, diamondsAmount );
		Autosave();
        GameProgressManager.i.SaveValue<int>(PENDING_ORDER, diamondsAmount);
    }
	
	/// <summary>
	/// 0 means nothing is pending.
	/// </summary>
	public static int loadPendingOrder() {
		return PlayerPrefs.GetInt( PENDING_ORDER, 0 );
	}

	/// <summary>
	/// The state is stored as a raw int; any meaning of its values lies with the callers.
	/// </summary>
	public static void saveLocalNotificationsState( int state ) {
		PlayerPrefs.SetInt ( LOCAL_NOTIFICATIONS_STATE, state );
		Autosave();
        GameProgressManager.i.SaveValue<int>(LOCAL_NOTIFICATIONS_STATE, state);
    }
	
	public static int loadLocalNotificationsState() {
		return PlayerPrefs.GetInt( LOCAL_NOTIFICATIONS_STATE, 0 );
	}

	public static int loadInputMode() {
		return PlayerPrefs.GetInt( INPUT_MODE, 0 );
	}
	
	/// <summary>
	/// Like the notification state, the mode is an opaque int that the callers interpret.
	/// </summary>
	public static void saveInputMode( int mode ) {
		PlayerPrefs.SetInt ( INPUT_MODE, mode );
		Autosave();
        GameProgressManager.i.SaveValue<int>(INPUT_MODE, mode);
    }

	public static int loadAskForControlMethod() {
		return PlayerPrefs.GetInt( ASK_FOR_CONTROL_METHOD, 0 );
	}
	
	/// <summary>
	/// The parameter is named games, but it is saved as the plain int value of this key.
	/// </summary>
	public static void saveAskForControlMethod( int games ) {
		PlayerPrefs.SetInt ( ASK_FOR_CONTROL_METHOD, games );
		Autosave();
        GameProgressManager.i.SaveValue<int>(ASK_FOR_CONTROL_METHOD, games);
    }
	
	/// <summary>
	/// Builds the key from the mode's enum value, e.g. "highscore_0", and overwrites the stored
	/// score without comparing it to the old one.
	/// </summary>
	public static void saveHighscore( GameModel.GameMode gameMode, int score ) {
		string key = HIGHSCORE_PREFIX + ( int ) gameMode;
		PlayerPrefs.SetInt( key, score );
		Autosave();
        GameProgressManager.i.SaveValue<int>(key, score);
    }
	
	/// <summary>
	/// An unplayed mode reads as 0.
	/// </summary>
	public static int loadHighscore( GameModel.GameMode gameMode ) {
		return PlayerPrefs.GetInt( HIGHSCORE_PREFIX + ( int ) gameMode, 0 );
	}

	/// <summary>
	/// Key is "AchievementCategory_" followed by the type number; unsaved categories read as 0.
	/// </summary>
	public static int loadAchievementProgress( int achievementType ) {
		return PlayerPrefs.GetInt( ACHIEVEMENT_CATEGORY_PREFIX + achievementType, 0 );
	}
	
	/// <summary>
	/// Overwrites the category's progress with the given value; any accumulation is up to the
	/// caller.
	/// </summary>
	public static void saveAchievementProgress( int achievementType, int value ) {
		PlayerPrefs.SetInt ( ACHIEVEMENT_CATEGORY_PREFIX + achievementType, value );
		Autosave();
        GameProgressManager.i.SaveValue<int>(ACHIEVEMENT_CATEGORY_PREFIX + achievementType, value);
    }

	public static int loadGamesWithoutAds() {
		return PlayerPrefs.GetInt( GAME_WITOUTH_ADS_COUNT, 0 );
	}
	
	/// <summary>
	/// Writes and autosaves locally only; this counter is not sent to GameProgressManager.
	/// </summary>
	public static void saveGamesWithoutAds( int count ) {
		PlayerPrefs.SetInt ( GAME_WITOUTH_ADS_COUNT, count );
		Autosave();
	}

	/// <summary>
	/// Returns the text "{}" when no records are stored, not an empty string.
	/// </summary>
	public static string loadTimeRecords() {
		return PlayerPrefs.GetString( TIME_RECORDS, "{}" );
	}
	
	/// <summary>
	/// Stores the records text unchanged; this class does not parse or validate it.
	/// </summary>
	public static void saveTimeRecords( string value ) {
		PlayerPrefs.SetString ( TIME_RECORDS, value );
		Autosave();
        GameProgressManager.i.SaveValue<string>(TIME_RECORDS, value);
    }

	public static int loadShieldCount() {
		return PlayerPrefs.GetInt( SHIELD_COUNT, 0 );
	}
	
	public static void saveShieldCount( int count ) {
		PlayerPrefs.SetInt ( SHIELD_COUNT, count );
		Autosave();
        GameProgressManager.i.SaveValue<int>(SHIELD_COUNT, count);
    }

	/// <summary>
	/// The caller chooses the starting count used when no value has been saved; the default is 0.
	/// </summary>
	public static int loadBoostCount( int startValue = 0 ) {
		return PlayerPrefs.GetInt( BOOST_COUNT, startValue );
	}
	
	public static void saveBoostCount( int count ) {
		PlayerPrefs.SetInt ( BOOST_COUNT, count );
		Autosave();
        GameProgressManager.i.SaveValue<int>(BOOST_COUNT, count);
    }

	public static int loadDiamonds() {
		return PlayerPrefs.GetInt( DIAMONDS, 0 );
	}
	
	/// <summary>
	/// Saves the absolute balance given, not a change to it.
	/// </summary>
	public static void saveDiamonds( int amount ) {
		PlayerPrefs.SetInt ( DIAMONDS, amount );
		Autosave();
        GameProgressManager.i.SaveValue<int>(DIAMONDS, amount);
    }

	public static int loadXp() {
		return PlayerPrefs.GetInt ( USER_XP, 0 );
	}
	
	public static void saveXp( int amount ) {
		PlayerPrefs.SetInt ( USER_XP, amount );
		Autosave();
        GameProgressManager.i.SaveValue<int>(USER_XP, amount);
    }

	/// <summary>
	/// Defaults to 1 until a value is saved, so a fresh install reads as a first run.
	/// </summary>
	public static int loadFirstRun() {
		return PlayerPrefs.GetInt ( FIRST_RUN, 1 );
	}
	
	public static void saveFirstRun( int value ) {
		PlayerPrefs.SetInt ( FIRST_RUN, value );
		Autosave();
        GameProgressManager.i.SaveValue<int>(FIRST_RUN, value);
    }

	public static int loadGiveLevelReward() {
		return PlayerPrefs.GetInt ( GIVE_LEVEL_REWARD, 0 );
	}
	
	/// <summary>
	/// Stores a level number; 0 is returned when none has been saved.
	/// </summary>
	public static void saveGiveLevelReward( int levelNo ) {
		PlayerPrefs.SetInt ( GIVE_LEVEL_REWARD, levelNo );
		Autosave();
        GameProgressManager.i.SaveValue<int>(GIVE_LEVEL_REWARD, levelNo);
    }

	public static int loadGamesWithoutGameOverPopup() {
		return PlayerPrefs.GetInt( GAME_WITOUTH_GAME_OVER_POPUP_COUNT, 0 );
	}
	
	public static void saveGamesWithoutGameOverPopup( int count ) {
		PlayerPrefs.SetInt ( GAME_WITOUTH_GAME_OVER_POPUP_COUNT, count );
		Autosave();
        GameProgressManager.i.SaveValue<int>(GAME_WITOUTH_GAME_OVER_POPUP_COUNT, count);
    }

	/// <summary>
	/// Returns an empty string when nothing has been collected or saved.
	/// </summary>
	public static string loadCollectedMissions() {
		return PlayerPrefs.GetString ( COLLECTED_MISSIONS, string.Empty );
	}
	
	public static void saveCollectedMissions( string value ) {
		PlayerPrefs.SetString ( COLLECTED_MISSIONS, value );
		Autosave();
        GameProgressManager.i.SaveValue<string>(COLLECTED_MISSIONS, value);
    }

	public static int loadRateUsGameDelayCount() {
		return PlayerPrefs.GetInt( RATE_US_GAME_DELAY_COUNT, 0 );
	}
	
	/// <summary>
	/// Saved locally only, with no GameProgressManager mirror.
	/// </summary>
	public static void saveRateUsGameDelayCount( int count ) {
		PlayerPrefs.SetInt ( RATE_US_GAME_DELAY_COUNT, count );
		Autosave();
	}

    /// <summary>
    /// Empty string means no name has been stored.
    /// </summary>
    public static string loadApp42PlayerName()
    {
        return PlayerPrefs.GetString(APP42_PLAYER_NAME, string.Empty);
   	}

	public static void saveApp42PlayerName( string name ) {
		PlayerPrefs.SetString ( APP42_PLAYER_NAME, name );
		Autosave();
        GameProgressManager.i.SaveValue<string>(APP42_PLAYER_NAME, name);
    }

	/// <summary>
	/// Uses the mission id itself as the key with no prefix, so ids share the key space with every
	/// other key in this class; an unsaved id reads as Unity's default 0.
	/// </summary>
	public static int loadMissionProgress( string missionId ) {
		return PlayerPrefs.GetInt( missionId );
	}
	
	/// <summary>
	/// The same unprefixed id is the key in both the local store and the mirror.
	/// </summary>
	public static void saveMissionProgress( string missionId, int progress ) {
		PlayerPrefs.SetInt ( missionId, progress );
		Autosave();
        GameProgressManager.i.SaveValue<int>(missionId, progress);
    }

	/// <summary>
	/// The caller chooses the value returned when no offer time has been stored.
	/// </summary>
	public static long loadLastSpecialOfferTime(long defaultValue) {
		return PlayerPrefsX.GetLong ( LAST_SPECIAL_OFFER_TIME, defaultValue);
	}
	
	public static void saveLastSpecialOfferTime( long ticks ) {
		PlayerPrefsX.SetLong( LAST_SPECIAL_OFFER_TIME, ticks );
		Autosave();
        GameProgressManager.i.SaveValue<long>(LAST_SPECIAL_OFFER_TIME, ticks);
    }

	public static long loadNextAdTime() {
		return PlayerPrefsX.GetLong ( NEXT_AD, 0);
	}
	
	/// <summary>
	/// Stored locally only; this time is not mirrored to GameProgressManager.
	/// </summary>
	public static void saveNextAdTime( long ticks ) {
		PlayerPrefsX.SetLong( NEXT_AD, ticks );
		Autosave();
    }

	/// <summary>
	/// Defaults to true, so the popup is allowed until false has been saved.
	/// </summary>
	public static bool loadShowSpecialOfferPopup() {
		return PlayerPrefsX.GetBool ( SHOW_SPECIAL_OFFER_POPUP, true );
	}
	
	public static void saveShowSpecialOfferPopup( bool value ) {
		PlayerPrefsX.SetBool ( SHOW_SPECIAL_OFFER_POPUP, value );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(SHOW_SPECIAL_OFFER_POPUP, value);
    }

	/// <summary>
	/// Reads false until a premium flag has been saved.
	/// </summary>
	public static bool loadPremium() {
		return PlayerPrefsX.GetBool ( PREMIUM, false );
	}
	
	public static void savePremium( bool isPremium ) {
		PlayerPrefsX.SetBool ( PREMIUM, isPremium );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(PREMIUM, isPremium);
    }

	public static bool loadFacebookLoginStatus() {
		return PlayerPrefsX.GetBool ( FACEBOOK_LOGIN_STATUS, false );
	}
	
	public static void saveFacebookLoginStatus( bool status ) {
		PlayerPrefsX.SetBool ( FACEBOOK_LOGIN_STATUS, status );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(FACEBOOK_LOGIN_STATUS, status);
    }

	/// <summary>
	/// The tutorial id is used directly as the key; an unseen step reads as true, meaning active.
	/// </summary>
	public static bool loadTutorialStepState( string tutorialId ) {
		return PlayerPrefsX.GetBool ( tutorialId, true );
	}
	
	/// <summary>
	/// As with mission ids, tutorial ids must not coincide with any other key used in this class.
	/// </summary>
	public static void saveTutorialStepState( string tutorialId, bool isActive ) {
		PlayerPrefsX.SetBool ( tutorialId, isActive );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(tutorialId, isActive);
    }

	/// <summary>
	/// Until a launch time is saved, each call returns the current time, so the value keeps
	/// changing until a save occurs.
	/// </summary>
	public static long loadFirstGameLaunchTime() {
		return PlayerPrefsX.GetLong ( FIRST_GAME_LAUNCH_TIME, DateTime.Now.Ticks );
	}
	
	public static void saveFirstGameLaunchTime( long ticks ) {
		PlayerPrefsX.SetLong( FIRST_GAME_LAUNCH_TIME, ticks );
		Autosave();
        GameProgressManager.i.SaveValue<long>(FIRST_GAME_LAUNCH_TIME, ticks);
    }
	
	public static bool loadVisitedMainMenu() {
		return PlayerPrefsX.GetBool ( VISITED_MAIN_MENU, false );
	}
	
	public static void saveVisitedMainMenu( bool isVisited ) {
		PlayerPrefsX.SetBool ( VISITED_MAIN_MENU, isVisited );
		Autosave();
        GameProgressManager.i.SaveValue<bool>(VISITED_MAIN_MENU, isVisited);
    }

	/// <summary>
	/// Defaults to true until a false value is saved.
	/// </summary>
	public static bool loadRateUsAvailable() {
        return PlayerPrefsX.GetBool(RATE_US_AVAILABLE, true);
	}
	
	public static void saveRateUsAvailable( bool isAvailable ) {
        PlayerPrefsX.SetBool(RATE_US_AVAILABLE, isAvailable);
		Autosave();
        GameProgressManager.i.SaveValue<bool>(RATE_US_AVAILABLE, isAvailable);
    }

    /// <summary>
    /// Playing time is stored as text and reads as "0" when absent; converting it to a number is
    /// left to the caller.
    /// </summary>
    public static string loadPlayingTime()
    {
        return PlayerPrefs.GetString(PLAYING_TIME, "0");
    }

    /// <summary>
    /// The value is stored and mirrored as a string, unchanged.
    /// </summary>
    public static void savePlayingTime(string milis)
    {
        PlayerPrefs.SetString(PLAYING_TIME, milis);
        Autosave();
        GameProgressManager.i.SaveValue<string>(PLAYING_TIME, milis);
    }

    public static bool loadVisitedStore()
    {
        return PlayerPrefsX.GetBool(STORE_VISITED, false);
    }

    /// <summary>
    /// Written and autosaved locally only; no mirror call follows.
    /// </summary>
    public static void saveVisitedStore(bool isVisited)
    {
        PlayerPrefsX.SetBool(STORE_VISITED, isVisited);
        Autosave();
    }

    public static bool loadGalaxyBonusReceived()
    {
        return PlayerPrefsX.GetBool(GALAXY_BONUS_RECEIVED, false);
    }

    /// <summary>
    /// Local write, autosave, then mirror, like most other bool flags here.
    /// </summary>
    public static void saveGalaxyBonusReceived(bool isReceived)
    {
        PlayerPrefsX.SetBool(GALAXY_BONUS_RECEIVED, isReceived);
        Autosave();
        GameProgressManager.i.SaveValue<bool>(GALAXY_BONUS_RECEIVED, isReceived);
    }
}
