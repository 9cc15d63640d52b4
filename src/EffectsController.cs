/*
 * Keeps a pool of near-miss sparkle objects built in Awake.
 */
using UnityEngine;
using EZObjectPools;

public class EffectsController : MonoBehaviour {

	public static EffectsController i;
	public GameObject nearMissSparklePrefab;
	private EZObjectPool nearMissSparklePool;
	
	private void Awake(){
		i = this;
		nearMissSparklePool = EZObjectPool.CreateObjectPool (nearMissSparklePrefab, "NearMissSparkle", 3, true, true, false);
	}

	public void nearMissSparkle(Vector3 position){
		// One unit up, so the sparkle appears above the given point.
		nearMissSparklePool.TryGetNextObject (position + Vector3.up, Quaternion.identity);
	}
}
