/*
 * Keeps the current run's score and the cached high scores for Normal and Hard modes. addScore
 * raises the score and a paired check value together, then saves a new high score for the current
 * game mode whenever it is beaten. High scores are loaded lazily from Prefs.
 */
using UnityEngine;

public class ScoreModel : MonoBehaviour
{
    public static ScoreModel i;

    public int score;
    /// <summary>
    /// Must stay exactly 666 above score; addScore moves both by the same amount.
    /// </summary>
    public int scoreCheck = 666;
    private int? highscoreNormal;
    private int? highscoreHard;

    void Awake()
    {
        i = this;
    }

    public int getScore ()
    {
		// Example: score 10 with scoreCheck 676 returns 10. If score is changed without
		// scoreCheck, this returns 0.
		if (scoreCheck - score != 666)
		{
			return 0;
		}

        return score;
    }

    public void addScore(int amount)
    {
        score += amount;
		scoreCheck += amount;
        checkHighscore(score, GameModel.gameMode);
    }

    private bool checkHighscore(int score, GameModel.GameMode gameMode)
    {
        int prevHighscore = getHighscore(gameMode);
        if (score > prevHighscore)
        {
            setHighscore(score, gameMode);
            return true;
        }
        return false;
    }

    public int getHighscore()
    {
        return getHighscore(GameModel.gameMode);
    }

    public bool isHighscore()
    {
        // Uses >= because addScore already raises the high score to equal a beating score.
        return getScore() >= getHighscore();
    }

    public int getHighscore(GameModel.GameMode gameMode)
    {
        if (gameMode == GameModel.GameMode.Normal)
        {
            return getNormalHighscore();
        }
        else if (gameMode == GameModel.GameMode.Hard)
        {
            return getHardHighscore();
        }

        return 0;
    }

    private void setHighscore(int score, GameModel.GameMode gameMode)
    {
        if (gameMode == GameModel.GameMode.Normal)
        {
            highscoreNormal = score;
        }
        else if (gameMode == GameModel.GameMode.Hard)
        {
            highscoreHard = score;
        }

        saveHighscore(score, gameMode);
    }

    private int loadHighscore(GameModel.GameMode gameMode)
    {
        return Prefs.loadHighscore(gameMode);
    }

    private void saveHighscore(int score, GameModel.GameMode gameMode)
    {
        Prefs.saveHighscore(gameMode, score);
    }

    private int getNormalHighscore()
    {
        // A null value means not loaded yet. After the first read, the value is kept in memory.
        if (highscoreNormal == null)
        {
            highscoreNormal = loadHighscore(GameModel.GameMode.Normal);
        }

        return (int)highscoreNormal;
    }

    private int getHardHighscore()
    {
        if (highscoreHard == null)
        {
            highscoreHard = loadHighscore(GameModel.GameMode.Hard);
        }

        return (int)highscoreHard;
    }
}
