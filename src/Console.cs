/*
 * Keeps an on-screen log. While the component is enabled it listens to
 * Application.logMessageReceived and appends every message to consoleText, one per line; log can
 * also be called directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour {

    public static Console i;

    public GameObject console;
    public Text consoleText;

    public bool isEnabled;

    void Awake() {
        i = this;
    }

    public void toggleConsole() {
        console.SetActive(!console.activeSelf);
    }

    public void log(string text) {
        consoleText.text = consoleText.text + text + "\n";
    }

    void HandleLog(string logMsg, string stackTrace, LogType type) {
        Color color;
        // Errors, asserts and exceptions show red, warnings yellow and everything else cyan, each
        // wrapped in a rich-text color tag.
        if (type == LogType.Assert || type == LogType.Error || type == LogType.Exception) {
            color = Color.red;
        } else if (type == LogType.Warning) {
            color = Color.yellow;
        } else {
            color = Color.cyan;
        }
        log(string.Format("<color=\"{0}\">{1}</color>", GameModel.colorToHex((Color32) color), logMsg));
    }

    void OnEnable() {
        isEnabled = true;
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable() {
        isEnabled = false;
        Application.logMessageReceived -= HandleLog;
    }

}
