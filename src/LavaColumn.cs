/*
 * Starts the lava_column animation at a random point between 0 and 2 seconds.
 */
using UnityEngine;

public class LavaColumn : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Animation> ()["lava_column"].time = Random.Range (0f, 2f);
	}
}
