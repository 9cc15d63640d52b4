/*
 * Holds static state and helpers shared by the controllers: fixed tuning constants and brick type
 * codes, the current game mode with its predicates and name, and formatting and utility functions.
 * Because gameMode is static, every reader sees the last value set, and reset returns it to
 * Undefined. The timer formatters turn seconds into minutes, seconds and hundredths, and show
 * exactly zero as a dash.
 */
using System;
using UnityEngine;

public class GameModel: MonoBehaviour {

    #region GameIndependentConstants
    public static readonly int LINES_PER_CHECKPOINT = 10;
    public static readonly int LINES_PER_SCORE = 10;
    public static readonly int BRICKS_PER_LINE = 4;
    public static readonly int BRICK_NONE = 0;
    public static readonly float FORK_CHANCE = 0.1f;
    public static readonly int ZOOM_MINIMUM_DISTANCE = 20;
    public static readonly int BRICK_NORMAL = 1;
    public static readonly int BRICK_SPIKE = 2;

    public static readonly int BRICK_MOVING_SPIKE = 3;
    public static readonly float CONTINUE_COST_MULTIPLIER = 0.5f;
    #endregion


    #region gameModes
    public enum GameMode {
        
        Undefined = 0,
        Normal = 1,
        TimeAttack = 2,
        Hard = 3,
        InfiniteRunSpeed = 4,
    }
    #endregion
    public static GameMode gameMode;

    public static bool queuedPaymentSuccess = false;
    public static int initialCharactersCount = 2;
    public static int initialTrailsCount = 1;
    public static int initialShieldsCount = 1;

    public static string formatTimerWithSign(float timer) {
        // The sign is taken before the absolute value is formatted, so -75.5 becomes "-" +
        // "01:15.50", and exactly 0 gives "+-".
        return (timer < 0 ? "-" : "+") + formatTimer(Mathf.Abs(timer));
    }

    //timer should be in seconds
    public static string formatTimer (float timer) {
        if (timer == 0) {
            return "-";
        }
        TimeSpan ts = TimeSpan.FromSeconds((double)timer);
        // Integer division by 10 turns milliseconds into truncated hundredths, e.g. 987 ms gives
        // 98.
        int milli_secs = Mathf.FloorToInt((float)(ts.Milliseconds / 10));
        // TotalMinutes is cast instead of using Minutes so the count keeps going past an hour,
        // e.g. 3725 s gives "62:05.00".
        return String.Format("{0:00}:{1:00}.{2:00}", (int)ts.TotalMinutes, ts.Seconds, milli_secs);
    }

    public static string formatTimerShort(float timer) {
        if (timer == 0) {
            return "-";
        }
        TimeSpan ts = TimeSpan.FromSeconds((double)timer);
        int milli_secs = Mathf.FloorToInt((float)(ts.Milliseconds / 10));
        if (ts.Minutes > 0) {
            return String.Format("{0:00}:{1:00}.{2:00}", (int)ts.TotalMinutes, ts.Seconds, milli_secs);
        }
        return String.Format("{0:00}.{1:00}", ts.Seconds, milli_secs);
    }

    public static bool isUndefinedGame() {
        return gameMode == GameMode.Undefined;
    }

    public static bool isNormalGame() {
        return gameMode == GameMode.Normal;
    }

    public static bool isHardGame () {
        return gameMode == GameMode.Hard;
    }

    public static bool isTimeAttackGame () {
        return gameMode == GameMode.TimeAttack;
    }

    public static string colorToHex (Color32 color) {
        // Alpha is ignored; each channel becomes two uppercase hex digits, e.g. (255, 128, 0)
        // gives "#FF8000".
        string hex = "#" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

    public static void shuffleArray<T>(T[] arr) {
        // Fisher-Yates shuffle in place: the int overload of Random.Range excludes its max, so i +
        // 1 lets element i stay where it is.
        for (int i = arr.Length - 1; i > 0; i--) {
            int rnd = UnityEngine.Random.Range(0, i + 1);

            var temp = arr[i];
            arr[i] = arr[rnd];
            arr[rnd] = temp;
        }
    }

    public static string getGameModeName() {
        string modeName = "undefined";
        switch (gameMode) {
            case GameMode.Normal:
                modeName = "normal";
                break;
            case GameMode.Hard:
                modeName = "hard";
                break;
            case GameMode.TimeAttack:
                modeName = "time_attack";
                break;
        }
        return modeName;
    }

    public static void reset() {
        GameModel.gameMode = GameMode.Undefined;
    }

    public static long getCurrentTimestamp() {
        // Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
        return (long)(DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
    }
}
