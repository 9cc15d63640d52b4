/*
 * Fades a material's alpha toward a target. Start and application quit reset alpha to zero, run
 * sets the target, and Update moves alpha one full unit per duration seconds.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	
	public Material material;
	public float duration;
	public float targetAlpha;
	
	private bool isFading;
	
	private void Start(){
		material.color = new Color(material.color.r, material.color.g, material.color.b, 0.0f);
	}
	
	public void run(float targetAlpha){
		this.targetAlpha = targetAlpha;
		isFading = true;
	}
	
	private void Update () {
		if(isFading && material.color.a < targetAlpha){
			// Min and Max stop each step at the target instead of overshooting it; with duration
			// 2, alpha moves 0.5 per second.
			material.color = new Color(material.color.r, material.color.g, material.color.b, Mathf.Min(targetAlpha, material.color.a + Time.deltaTime/duration));
		}else if(isFading && material.color.a > targetAlpha){
			material.color = new Color(material.color.r, material.color.g, material.color.b, Mathf.Max(targetAlpha, material.color.a - Time.deltaTime/duration));
		}else{
			isFading = false;
		}
	}
	
	private void OnApplicationQuit(){
		material.color = new Color(material.color.r, material.color.g, material.color.b, 0.0f);
	}
}
