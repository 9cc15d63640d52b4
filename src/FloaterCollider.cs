/*
 * Passes trigger hits on this collider to the Floater on it or its parents.
 */
using UnityEngine;

public class FloaterCollider : MonoBehaviour {

	private Floater floater;
	
	private void Awake(){
		floater = GetComponentInParent<Floater>();
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		floater.onCollide(collider);
	}
}
