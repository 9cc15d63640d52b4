/*
 * Colors the highscore marker's text and line each frame from the current palette's foreground,
 * and makes them brighter once the score counts as a highscore.
 */
using UnityEngine;

public class HighscoreMark : MonoBehaviour {

	public GameObject textGameObject;
	public GameObject lineGameObject;
	private GameController game;
	private ScoreModel scoreModel;
	private TextMesh text;
	private LineRenderer line;
	public TextMesh textMesh;

	void Start () {
		// Needs a scene object named "GameController" carrying both GameController and ScoreModel.
		GameObject gameControllerObject = GameObject.Find("GameController");
		game = gameControllerObject.GetComponent<GameController>();
		scoreModel = gameControllerObject.GetComponent<ScoreModel> ();
		text = textGameObject.GetComponent<TextMesh>();
		line = lineGameObject.GetComponent<LineRenderer>();
	}

	void Update () {
        bool highscore = scoreModel.isHighscore();
        // Text alpha is 255 on a highscore and 64 otherwise; the line uses 128 or 64.
        byte alpha = (byte)(highscore ? 255 : 64);
		Color32 baseColor = game.getCurrentPalette().foreground;
		Color32 textColor = new Color32(baseColor.r, baseColor.g, baseColor.b, alpha);
		text.color = textColor;
        alpha = (byte) (highscore ? 128 : 64);
        Color32 lineColor = new Color32(baseColor.r, baseColor.g, baseColor.b, alpha);
		line.SetColors(lineColor, lineColor);
	}

	/// <summary>
	/// Writes through the Inspector-set textMesh field, not the text component fetched in Start.
	/// </summary>
	public void setText(string newText) {
		textMesh.text = newText;
	}
}
