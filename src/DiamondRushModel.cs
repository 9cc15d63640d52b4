/*
 * Runs a timed effect as a countdown: startEffect loads the duration from SkillsModel, and Update
 * drains it each frame and drives the GoldRush indicator. The effect counts as active while the
 * timer is above zero.
 */
using UnityEngine;

[RequireComponent(typeof(SkillsModel))]
public class DiamondRushModel : MonoBehaviour {
	
	/// <summary>
	/// The singleton instance for this <see cref="Diamond"/>.
	/// </summary>
	public static DiamondRushModel i;

	private float timer;
	
	private void Awake () {
		if(!i){ 
			i = this;
		}
	}
	
	private void Update () {
		if(isEffectActive()){
			// Clamping at zero lets isEffectActive turn false on the frame the time runs out.
			timer = Mathf.Clamp(timer-Time.deltaTime, 0, SkillsModel.i.getDiamondRushDuration());
			if(timer < IndicatorsController.START_BLINK_ANIMATION_TIME){
				GameController.i.indicatorsController.StartHideAnimation(IndicatorsController.IndicatorType.GoldRush);
			}
		}else{
			GameController.i.indicatorsController.HideIndicator(IndicatorsController.IndicatorType.GoldRush);
		}
	}

	public void startEffect(){
		timer = SkillsModel.i.getDiamondRushDuration();
	}
	
	
	public bool isEffectActive(){
		return timer > 0;
	}
}
