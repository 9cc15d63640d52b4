/*
 * Shows, blinks and hides the bonus icons for zoom, magnet and gold rush, tracking each one's
 * status in a dictionary. Start hides all three, which also adds every key, so the direct lookup
 * in StartHideAnimation finds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndicatorsController : MonoBehaviour {

	public GameObject cloudIndicator;
	public GameObject diamondIndicator;
	public GameObject magnetIndicator;
	public Dictionary<IndicatorType,Status> indicators = new Dictionary<IndicatorType, Status>();	

	public static float START_BLINK_ANIMATION_TIME = 3.0f;//Время до начала блинка иконки бонуса

	void Start () {
		HideIndicator(IndicatorType.Zoom);
		HideIndicator(IndicatorType.Magnet);
		HideIndicator(IndicatorType.GoldRush);
	}

	/* Показывает иконку бонуса*/
	public void ShowIndicator(IndicatorType type){
		var obj = FindCurrentIndicator (type);
		obj.SetActive (true);
		// Clearing "hide" cancels a running hide animation when the bonus is picked up again.
		obj.GetComponent<Animator>().SetBool("hide", false);

		if (!indicators.ContainsKey (type)) {
			indicators.Add (type, Status.Show);
		} else {
			indicators [type] = Status.Show;
		}
	}
		
	/* Запускает анимацию исчезновения иконки бонуса*/
	public void StartHideAnimation(IndicatorType type){
        // A repeated call while the icon is already blinking is ignored, so the hide animation is
        // not restarted.
        if(indicators[type] == Status.Blink) {
            return;
        }

		var obj = FindCurrentIndicator (type);
		obj.SetActive (true);
		obj.GetComponent<Animator> ().SetBool ("hide", true);
		indicators [type] = Status.Blink;
	}

	/* Скрывает иконку бонуса */
	public void HideIndicator(IndicatorType type) {
		var obj = FindCurrentIndicator (type);
		obj.SetActive (false);
		if (!indicators.ContainsKey (type)) {
			indicators.Add (type, Status.Hide);
		} else {
			indicators [type] = Status.Hide;
		}
	}

	/*Получить ссылку на иконку бонуса в игре или ее контейнер для вызова анимации*/
	public GameObject FindCurrentIndicator(IndicatorType type){
		GameObject obj = null;
		switch (type) {
		case(IndicatorType.GoldRush):{
				obj = this.diamondIndicator;
				break;
			}

		case(IndicatorType.Magnet):{
				obj = this.magnetIndicator;
				break;
			}

		case(IndicatorType.Zoom):{
				obj = this.cloudIndicator;
				break;

			}
		}
		return obj;
	}

	public enum  IndicatorType {
		Zoom, 
		Magnet, 
		GoldRush
	}

	public enum Status {
		Show, 
		Hide, 
		Blink
	}
}
