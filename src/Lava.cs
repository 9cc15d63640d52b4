/*
 * Moves a lava object up toward a followed target each physics step at the current level's
 * lavaSpeed, never letting it trail by more than maxLavaDistance. Once the lava is within 0.2
 * units, it calls explodeSquare and records a lava death cause. Movement stops while not playing,
 * without a target, or while the square boosts, but the camera's rotation is copied every step.
 */
using UnityEngine;

public class Lava : MonoBehaviour {
    public GameController gameController;
    public SquareController squareController;
    public float maxLavaDistance = 8f;
	public float speed = 3f;
	
	private GameObject target;
	
	void Update () {
		speed = gameController.getCurrentLevel ().lavaSpeed;
	}
	
	void FixedUpdate () {
        if(gameController.isPlaying() && target != null && !squareController.isBoosting())
        {
            float distanceToSquare = target.transform.position.y - transform.position.y;
            
            // Example: target at y 20 and lava at y 10 give 10 > 8, so the lava snaps to y 12.
            if(distanceToSquare > maxLavaDistance) {
                transform.position = new Vector3(transform.position.x, target.transform.position.y - maxLavaDistance, transform.position.z);
            }
            
            else {
                if(distanceToSquare < 0.2f) {
                    gameController.explodeSquare ();
                    
                    GameStats.i.runDeathCause = GameStats.DEATH_CAUSE_LAVA;
                }
                
                else {
                    transform.Translate (Vector3.up * Time.deltaTime * speed);
                }
            }
        }
        
        transform.rotation = new Quaternion(
            gameController.cameraGameObject.transform.rotation.x,
            gameController.cameraGameObject.transform.rotation.y,
            gameController.cameraGameObject.transform.rotation.z,
            gameController.cameraGameObject.transform.rotation.w
        );
	}
	
	public void follow (GameObject target) {
		this.target = target;
	}
	
	public void resetPosition () {
		// Needs follow to have been called first.
		transform.position = new Vector3 (transform.position.x, target.transform.position.y - maxLavaDistance, transform.position.z);
	}
}
