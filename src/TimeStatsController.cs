/*
 * Popup showing the run's distance, its total time and one row per main checkpoint, with the times
 * taken from TimeModel. Its buttons unregister the popup before handing off to GameOverController.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TimeStatsController : Popup
{
    public string distanceFormat;
    public string bestFormat;
    public Color colorPositive;
    public Color colorNormal;
    
    public Text distanceText;
    public Text timeText;

    public GameController gameController;
    public GameOverController gameOverController;
    public ScoreModel scoreModel;
    public TimeModel timeModel;
    
    public TimeStatsCheckpoint[] checkpoints;

    public void backToMenu()
    {
        unregisterPopup();
        gameOverController.backToMenu();
    }

    public void restartGame()
    {
        unregisterPopup();
        gameOverController.restartGame();
    }

    public override void onBackButtonHandler()
    {
        backToMenu();
    }

    public void show()
    {
        registerPopup();
        // colorNormal is passed as hex so that the localized format string can color the line
        // count.
        distanceText.text = string.Format(ScriptLocalization.Get("TIME_STATS_DISTANCE"), GameModel.colorToHex(colorNormal),
            gameController.getCurrentLine());
        timeText.text = gameController.getRunTimerText();

        // Row i shows mainCheckpointLines[i], so checkpoints may hold no more entries than that
        // array, which has six.
        for (int i = 0; i < checkpoints.Length; i++)
        {
            int checkpointLine = TimeCheckpoint.mainCheckpointLines[i];
            
            checkpoints[i].setStats(timeModel.getMainCheckpointTime(checkpointLine), timeModel.getMainCheckpointBestTime(checkpointLine));
        }
    }
}
