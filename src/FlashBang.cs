/*
 * Sets a CanvasGroup to full opacity on flash, then fades it to zero at speed per second.
 */
using UnityEngine;

public class FlashBang : MonoBehaviour {

	public float speed;
	private CanvasGroup canvasGroup;
	private bool isFlashing;

	private void Start () {
		canvasGroup = GetComponent<CanvasGroup>();
	}
	
	private void Update () {
		if(isFlashing){
			canvasGroup.alpha = Mathf.Clamp01(canvasGroup.alpha - Time.deltaTime*speed);
			// Clamp01 makes alpha exactly zero, so this equality does end the flash.
			if(canvasGroup.alpha == 0){
				isFlashing = false;
			}
		}
	}

	public void flash(){
		isFlashing = true;
		canvasGroup.alpha = 1;
	}
}
