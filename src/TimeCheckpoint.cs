/*
 * Marks one numbered line of the run with its best time. Once the player's current line reaches
 * it, the checkpoint shows the difference against that record, a single time. A faster time, or
 * the first time ever on the line, is written to TimeModel as the new record. Lines listed in
 * mainCheckpointLines also log the run time for the stats screen. setLine must supply the line
 * number and stored record before Update can show anything meaningful.
 */
using System;
using UnityEngine;

public class TimeCheckpoint : MonoBehaviour
{
    public GameObject textGameObject;
    public GameObject lineGameObject;

    public ParticleSystem particles;

    private GameController game;
    private TimeModel timeModel;

    private TextMesh textMesh;
    private LineRenderer line;

    private float record;
    private string recordText;

    private int lineNumber;

    private bool reached;

    /// <summary>
    /// Shared with TimeStatsController, which reads it by row index.
    /// </summary>
    public static int[] mainCheckpointLines = {50, 100, 150, 200, 300, 500};

    private bool isMainCheckpoint;

    private void Start()
    {
        game = GameObject.Find("GameController").GetComponent<GameController>();
        timeModel = game.timeModel;

        textMesh = textGameObject.GetComponent<TextMesh>();
        line = lineGameObject.GetComponent<LineRenderer>();
    }

    public void setLine(int number, float record)
    {
        lineNumber = number;

        // A record of 0 means the line has never been timed.
        this.record = record;
        recordText = GameModel.formatTimer(record);

        if (Array.Exists(mainCheckpointLines, element => element == number))
        {
            isMainCheckpoint = true;
        }
    }

    private void Update()
    {
        Color32 foreground = game.getCurrentPalette().foreground;
        // Lines still ahead are drawn at alpha 64, and reached lines at full alpha 255.
        byte alpha = lineNumber > game.getCurrentLine() ? (byte) 64 : (byte) 255;
        Color32 color = new Color32(255, 255, 255, alpha);

        line.SetColors(color, color);

        if (lineNumber > game.getCurrentLine())
        {
            // With no record yet, the label shows the live run timer instead of a best time.
            textMesh.text = record == 0
                ? game.getRunTimerText()
                : recordText;
			textMesh.color = new Color32(foreground.r, foreground.g, foreground.b, alpha);
        }
        else if (!reached)
        {
            if (particles != null)
            {
                particles.Play ();
            }

            Color32 recordColor = new Color32(20, 180, 40, 255);

            // The reached flag makes the particles, the comparison and the record update happen
            // only once per checkpoint.
            reached = true;
            float time = game.getRunTimer ();
            // With a record of 42.0 reached at 40.5, delta is -1.5: the text shows "-01.50" and
            // 40.5 becomes the record. Reaching it at 43.0 instead gives "+" in
            // red, and the record stays.
            float delta = time - record;
            String deltaText = string.Empty;
            if (record != 0)
            {
                if (delta < 0)
                {
                    deltaText = "-" + GameModel.formatTimerShort(-delta);

                    timeModel.setTimeRecord(lineNumber, time);
                }
                else
                {
                    deltaText = "+" + GameModel.formatTimerShort(delta);

                    recordColor = (Color32) Color.red;
                }
            }
            else
            {
                // With no record, delta is the run time itself (time minus 0), and it is shown
                // without a sign.
                deltaText = GameModel.formatTimerShort(delta);
                timeModel.setTimeRecord(lineNumber, time);
            }

            if (isMainCheckpoint)
            {
                // Main checkpoint times are logged whether or not this run beat the record.
                timeModel.setTimeForMainCheckpoint(lineNumber, time);
            }

            textMesh.text = deltaText;
            textMesh.color = recordColor;
        }
    }
}
