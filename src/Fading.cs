/*
 * Draws a full-screen texture through OnGUI with an alpha that BeginFade sets rising for a
 * positive direction or falling for a negative one, at speed per second. Alpha starts at 1, so the
 * screen begins covered.
 */
using UnityEngine;

public class Fading : MonoBehaviour {
	
	public Texture2D fadeOutTexture;    
	
	private int fadeDir = 0;
	private int drawDepth = -1000;
	private float alpha  = 1.0f;

	private float fadeSpeed = 0.8f;
	
	private void OnGUI(){
		// OnGUI runs for several events a frame; the fade advances on the repaint alone.
		if(fadeDir!=0 && Event.current.type == EventType.Repaint){
			
			alpha += fadeDir * fadeSpeed * Time.deltaTime;  
			alpha = Mathf.Clamp01(alpha);   
			
			// Within 0.05 of either end, alpha snaps to 0 or 1 and the fade stops.
			if (fadeDir < 0 && alpha < 0.05f) {
				alpha = 0.0f;
				fadeDir = 0;
			} else if (fadeDir > 0 && alpha > 0.95f) {
				alpha = 1f;
				fadeDir = 0;
			}
		}
		
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = drawDepth; 
		GUI.DrawTexture(new Rect(0,0, Screen.width,Screen.height),fadeOutTexture);
	}
	
	public float BeginFade(int direction, float speed){
		fadeDir = direction;
		fadeSpeed = speed;
		
		return(fadeSpeed);
	}
}
