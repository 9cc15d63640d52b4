/*
 * Fades a TextMesh out over fraction seconds from full opacity, four by default, then destroys its
 * object.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	
	TextMesh textMesh ;
	public float fraction = 4.0f;
	
	void Start () {
		textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		textMesh.color = new Color( textMesh.color.r, textMesh.color.g, textMesh.color.b, textMesh.color.a - (Time.deltaTime/ fraction));
		if (textMesh.color.a <= 0){
			Destroy( gameObject);
		}
	}
}
