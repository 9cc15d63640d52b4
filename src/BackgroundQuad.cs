/*
 * Places a background quad at random within a region measured in the background camera's viewport,
 * and moves it above the view once no camera sees it.
 */
using UnityEngine;

public class BackgroundQuad : MonoBehaviour {

public Camera bgCamera;
    private float startX;
    private float startY;
    private float endX;
    private float endY;


    void Start () {
        // Viewport y from 0 to 2 covers the visible area plus one screen height above it; st.z
        // becomes the quad's z.
        Vector3 st = bgCamera.ViewportToWorldPoint(new Vector3(0, 0, transform.position.z + 25));
        Vector3 en = bgCamera.ViewportToWorldPoint(new Vector3(1, 2, transform.position.z + 25));

        putOnRandomPosition(st.x, st.y, en.x, en.y, st.z);
	}
	
    void putOnRandomPosition(float startX, float startY, float endX, float endY, float z) {
        Vector3 newPosition = new Vector3(Random.Range(startX, endX), Random.Range(startY, endY), z);
        transform.position = newPosition;
    }

    void OnBecameInvisible() {
        // The respawn band is viewport y from 1.5 to 2, entirely above the view.
        Vector3 st = bgCamera.ViewportToWorldPoint(new Vector3(0, 1.5f, transform.position.z + 25));
        Vector3 en = bgCamera.ViewportToWorldPoint(new Vector3(1, 2, transform.position.z + 25));

        putOnRandomPosition(st.x, st.y, en.x, en.y, st.z);
    }
}
