/*
 * Bundles a leaderboard id, game mode and leaderboard type with the local highscore for that mode,
 * read from ScoreModel once at construction.
 */
using UnityEngine;

public class LeaderboardHelper {
	public string leaderboardId;
	public GameModel.GameMode mode;
	public int bestLocalScore;
	public SocialManager.Leaderboards leaderboardsType;
	
	public LeaderboardHelper (string leaderboardId, GameModel.GameMode mode, SocialManager.Leaderboards leaderboardsType) {
		this.leaderboardId = leaderboardId;
		this.mode = mode;
		this.leaderboardsType = leaderboardsType;
		
		this.bestLocalScore = ScoreModel.i.getHighscore (this.mode);
	}
}
