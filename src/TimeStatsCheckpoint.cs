/*
 * Fills one stats row with a main checkpoint's run time and best time, and colors the row by how
 * the two compare.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeStatsCheckpoint : MonoBehaviour
{
    public TimeStatsController timeStatsController;
    
    public Text flagText;
    public Text timeText;
    public Text bestTimeText;
    
    public void setStats(float time, float best)
    {
        timeText.text = GameModel.formatTimer(time);
        bestTimeText.text = string.Format(timeStatsController.bestFormat, GameModel.formatTimer (best));

        // With no record the best label is hidden. Equal times mean this run set the record, since
        // TimeCheckpoint stores the same value in both places. A time of 0 leaves the colors
        // unchanged.
        if (best == 0)
        {
            bestTimeText.gameObject.SetActive(false);
        }
        else if (time == best)
        {
            timeText.color = timeStatsController.colorPositive;
            flagText.color = timeStatsController.colorPositive;
        }
        else if (time > 0)
        {
            flagText.color = timeStatsController.colorNormal;
            timeText.color = timeStatsController.colorNormal;
        }
    }
}
