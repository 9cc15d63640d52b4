/*
 * Pulls the diamond's parent toward the "Square" object while the magnet is active, once the
 * diamond is more than 5 units below the top edge of the camera's view.
 */
using UnityEngine;

public class DiamondPickupController : MonoBehaviour {

	MagnetModel magnetModel;
	GameObject square;
	Camera cam;
	Vector3? attractorVector = null;

	float velocity = 0;
	public float acceleration = 20;

	void Start() {
		magnetModel = GameObject.Find("GameController").GetComponent<MagnetModel>();
		square = GameObject.Find("Square");
		cam = Camera.main;
	}

	void Update () {
		// Once a target is set this test stays true, so the pull continues after the magnet ends.
		if (magnetModel.isMagnetActive() || attractorVector != null) {
			if (cam != null) {
				if (cam.transform.position.y + cam.orthographicSize - 5 > transform.position.y) {
					attractorVector = square.transform.position;
				}
			}
		}

		if (attractorVector != null) {
			transform.parent.transform.position = Vector3.MoveTowards(transform.parent.transform.position, (Vector3) attractorVector, Time.deltaTime * velocity);
			// Speed grows linearly from zero: with acceleration 20, it reaches 10 units per second
			// after half a second.
			velocity += Time.deltaTime * acceleration;
		}
	}
}
