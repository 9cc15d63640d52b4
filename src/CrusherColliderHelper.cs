using UnityEngine;

/// <summary>
/// Relays trigger hits from this collider to its crusher block, but only for objects tagged
/// "Player".
/// </summary>
public class CrusherColliderHelper : MonoBehaviour {
	
	public CrusherBlock crusherBlock;

	/// <summary>
	/// Raises the collider enter2 d event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.tag == "Player") {
			crusherBlock.OnSpecialMissionColliderTrigger(collider);
		}
	}
}
