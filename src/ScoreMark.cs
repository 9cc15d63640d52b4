/*
 * Each frame, a score marker reads its number from its own TextMesh and tints itself in the
 * palette's foreground color.
 */
using UnityEngine;

public class ScoreMark : MonoBehaviour
{
    private GameController game;
    private ScoreModel scoreModel;
    private TextMesh text;

    void Start()
    {
        GameObject gameController = GameObject.Find("GameController");
        game = gameController.GetComponent<GameController>();
        scoreModel = gameController.GetComponent<ScoreModel>();
        text = GetComponent<TextMesh>();
    }

    void Update()
    {
        // The text must be a plain integer, since int.Parse throws otherwise. The marker is opaque
        // once reached and faint (alpha 64) before.
        int number = int.Parse(text.text);
        byte alpha = (byte)(scoreModel.getScore() >= number ? 255 : 64);
        Color32 color = game.getCurrentPalette().foreground;
        color.a = alpha;
        text.color = color;
    }
}
