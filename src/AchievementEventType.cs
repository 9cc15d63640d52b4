/// <summary>
/// Achievement categories. The number is part of the pref key of a category's counter
/// ("AchievementCategory_" plus the number), and GameProgressManager restores the counters of
/// categories 2-9 and 11 from the cloud, so every category counted with updateValue has one of
/// those numbers. Changing a number orphans the saved counter.
/// </summary>
public enum AchievementEventType
{
	// Reported with the current value, no counter.
	BEAT_X_DISTANCE_IN_ADVENTURE = 0,
	BEAT_X_DISTANCE_IN_HARD = 1,

	// Counted in AchievementCategory_ prefs.
	COLLECT_X_DIAMONDS = 2,
	PLAY_ADVENTURE_X_TIMES = 3,
	USE_BOOST_X_TIMES = 4,
	HELMET_DESTROYED_X_TIMES = 5,
	OPEN_DAILY_REWARD_X_TIMES = 6,
	UNLOCK_HARDCORE = 7,
	UNLOCK_TIME_TRIAL = 8,

	// Reported with the current value, no counter.
	FACEBOOK_LOGIN = 9,
	COLLECT_X_DIAMONDS_IN_SINGLE_GAME = 10
}
