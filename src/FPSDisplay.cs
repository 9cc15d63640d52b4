using UnityEngine;

/// <summary>
/// This scripts draws frame / second on the top left corner of screen if the game was built with DEVELOPMENT build.
/// </summary>
public class FPSDisplay : MonoBehaviour {
	
	float deltaTime = 0.0f;
	
	private void Update () {	
		if(GameController.i.devBuild){
			// Moving average with weight 0.1 to smooth spikes, e.g. average 0.016 plus a 0.026
			// frame gives 0.017.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
	}

	private void OnGUI(){
		if(GameController.i.devBuild){
			int w = Screen.width, h = Screen.height;
			
			GUIStyle style = new GUIStyle();
			
			Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;
			// Text height is 2% of screen height, e.g. 38 px on a 1920-tall screen.
			style.fontSize = h * 2 / 100;
			style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
			float msec = deltaTime * 1000.0f;
			float fps = 1f / (deltaTime);
			string text = string.Format("dev build, {0:0.0} ms ({1:0.} fps)", msec, fps);
			GUI.Label(rect, text, style);
		}
	}
}
