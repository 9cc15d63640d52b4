/*
 * Destroys the parent object once the bottom of the main camera's view (y minus orthographicSize)
 * is more than 5 units above this transform; with the camera at 20 and size 5, the bottom is 15,
 * so anything below y 10 is removed.
 */
using UnityEngine;

public class PlatformDestroyer : MonoBehaviour
{
    private Camera cam;

    void Awake()
    {
        cam = Camera.main;
    }

    void Update()
    {
        if (cam != null)
        {
            if (cam.transform.position.y - cam.orthographicSize > transform.position.y + 5)
            {
                Destroy (transform.parent.gameObject);
            }
        }
    }
}
