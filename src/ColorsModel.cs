/*
 * Shared opaque pure green and pure red as static Color32 values.
 */
using UnityEngine;

public class ColorsModel : MonoBehaviour {

	public static Color32 GREEN = new Color32(0, 255, 0, 255);
	public static Color32 RED = new Color32(255, 0, 0, 255);
}
