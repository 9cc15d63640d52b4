/*
 * Forwards trigger hits on this collider to the Dragon on it or its parents.
 */
using UnityEngine;

public class DragonCollider : MonoBehaviour {

	private Dragon dragon;
	
	private void Awake(){
		dragon = GetComponentInParent<Dragon>();
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		dragon.onCollide(collider);
	}
}
