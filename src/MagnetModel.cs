/*
 * Runs the magnet power-up timer. startMagnet sets it to the skill's duration, and Update counts
 * it down, triggers the indicator's blink-out below START_BLINK_ANIMATION_TIME and ends the magnet
 * at zero. Clamping lands it exactly on 0, so the equality test fires, and a new pickup restarts
 * the timer rather than extending it.
 */
using UnityEngine;

public class MagnetModel : MonoBehaviour {
	public static MagnetModel i;
	private SkillsModel skillsModel;
	public SquareController squareController;
	private float timer;
	
	void Awake () {
		if (!i) {
			i = this;
		}
	}

	void Start () {
		skillsModel = GetComponent <SkillsModel> ();
	}
	
	void Update () {
		if (timer > 0f) {
			timer = Mathf.Clamp (timer - Time.deltaTime, 0f, skillsModel.getMagnetDuration ());
			
			if (timer < IndicatorsController.START_BLINK_ANIMATION_TIME) {
				GameController.i.indicatorsController.StartHideAnimation (IndicatorsController.IndicatorType.Magnet);
			}
			
			if (timer == 0f) {
				squareController.endMagnet ();
			}
		}
	}

	public bool isActive () {
		return timer != 0f;
	}
	
	public void startMagnet () {
		timer = skillsModel.getMagnetDuration ();
		squareController.startMagnet ();
	}
	
	public bool isMagnetActive () {
		return timer > 0f;
	}
}
