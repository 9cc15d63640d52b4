/*
 * Moves a Spikes hazard sideways from a random starting direction while spinning its sprite. It
 * reverses at borders, explodes at destroyers, and counts player near misses for a mission.
 * FloaterCollider forwards the border and destroyer hits.
 */
using UnityEngine;

public class Floater : Spikes {
	
	public GameObject shadow;
	public ParticleSystem circleParticleSystem;
	
	public int direction = 1;
	public float speed = 5;
	private bool isDestroyed = false;
	
	private void Start () {
		direction = Random.Range(0, 2) == 0?1:-1;
	}
	
	private void FixedUpdate () {
		if(!GameController.i.isGamePaused()){
			if(!isDestroyed){
				transform.Translate(Vector3.right * direction * speed * Time.fixedDeltaTime);
				// The spin scales with speed: at speed 5 the sprite turns 150 degrees a second,
				// clockwise when moving right.
				spriteGameObject.transform.Rotate(new Vector3(0,0, -direction*speed*30*Time.fixedDeltaTime));
				//Make shadow follow rotation since it is a child and we are rotation the parent object
				if(shadow != null){
					shadow.transform.rotation = spriteGameObject.transform.rotation;
				}
			}
		}
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		if(!GameController.i.isGamePaused()){
			if(GameController.i.isGameStarted() && collider.tag == "Player"){
				EffectsController.i.nearMissSparkle(collider.transform.position);		
				MissionManager.i.UpdateCurrentMissions(MissionType.NARROWLY_AVOID_FLOATER_X_TIMES_IN_TOTAL, 1);
			}
		}
	}
	
	public void onCollide(Collider2D collider){
		if (collider.CompareTag("border")) {
				// Points the floater away from the border's x rather than flipping it, so repeated
				// triggers on one border can't turn it back inward.
				direction = collider.transform.position.x > transform.position.x?-1:1;
		}else if (collider.CompareTag("destroyer")) {
			explode();
		}
	}

	public override void explode(){
		isDestroyed = true;
		// Colours the circle particles with the current palette's foreground before the base
		// explosion runs.
		circleParticleSystem.startColor = GameController.i.getCurrentPalette().foreground;
		base.explode ();
		if(shadow != null){
			shadow.SetActive(false);
		}
	}
}
