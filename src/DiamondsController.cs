/*
 * Shows the diamond count and a score or time counter in the UI. Update rewrites the diamond text
 * every frame, from the model's rolling display value in InfiniteRunSpeed mode and from the run's
 * pickup count otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Diamonds controller.
/// </summary>
public class DiamondsController : MonoBehaviour {

	public DiamondsModel diamondsModel;
	public Text text;
	public Text scoreCounter;
	public GameObject scoreCounterContainer;
	public GameObject scoreIcon;
	public GameObject timeIcon;

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		if(GameModel.gameMode == GameModel.GameMode.InfiniteRunSpeed){
			text.text = diamondsModel.getDisplayDiamonds();
		}else{
			text.text = GameStats.i.runPickupDiamond.ToString();
		}
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void onClick(){
		// A click grants diamonds only in a dev build.
		if(GameController.i.devBuild){
			diamondsModel.addDiamonds(1000);
		}
	}

	/* GAME UI */
	public void hideScoreCounter() {
		scoreCounterContainer.SetActive(false);
	}

	public void showScoreCounter(){
		// TimeAttack starts the counter as a zero clock with the time icon, and other modes start
		// at zero points with the score icon.
		if(GameModel.gameMode == GameModel.GameMode.TimeAttack){
			scoreCounter.text = "00:00:00";
			timeIcon.SetActive(true);
			scoreIcon.SetActive(false);
		}else{
			scoreCounter.text = "0";
			timeIcon.SetActive(false);
			scoreIcon.SetActive(true);
		}
		scoreCounterContainer.SetActive (true);
	}
}
