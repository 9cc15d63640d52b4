/*
 * Each frame copies the main camera's height onto this background camera, keeping its own x and z,
 * and fills its background with the current palette's background color.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour {
    private GameController game;
    private Camera backgroundCamera;

    void Start () {
        game = GameObject.Find("GameController").GetComponent<GameController>();
        backgroundCamera = GetComponent<Camera>();
	}
	
	void Update () {
        transform.position = new Vector3(transform.position.x,
             Camera.main.transform.position.y, transform.position.z);
        backgroundCamera.backgroundColor = game.getCurrentPalette().background;
	}
}
