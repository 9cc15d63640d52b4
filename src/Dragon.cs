/*
 * Moves a Spikes hazard sideways at a fixed speed from a random starting direction. It turns back
 * at borders, explodes at destroyers, and counts each player near miss toward a mission.
 */
using UnityEngine;

public class Dragon : Spikes {

	public int direction = 1;
	public float speed = 5;
	private bool isDestroyed = false;

	private void Start () {
		// The int overload of Random.Range excludes its maximum, so this picks 0 or 1 for an even
		// chance of either direction.
		direction = Random.Range(0, 2) == 0?1:-1;
	}
	
	private void FixedUpdate () {
		if(!GameController.i.isGamePaused()){
			if(!isDestroyed){
				transform.Translate(Vector3.right * direction * speed * Time.fixedDeltaTime);
				transform.localScale = new Vector3(-direction*1.3f, 1.3f, 1f);
			}
		}
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		if(!GameController.i.isGamePaused()){
			if(GameController.i.isGameStarted() && collider.tag == "Player"){
				EffectsController.i.nearMissSparkle(collider.transform.position);		
				MissionManager.i.UpdateCurrentMissions(MissionType.NARROWLY_AVOID_DRAGON_X_TIMES_IN_TOTAL, 1);
			}
		}
	}

	public void onCollide(Collider2D collider){
		if (collider.CompareTag("border")) {
				// Points the dragon away from the border's x instead of flipping it, so repeated
				// triggers on one border can't send it back in.
				direction = collider.transform.position.x > transform.position.x?-1:1;
		}else if (collider.CompareTag("destroyer")) {
			explode();
		}
	}

	public override void explode(){
		isDestroyed = true;
		base.explode();
	}
}
