using UnityEngine;

/// <summary>
/// Copies the main camera's rotation every frame, so this object keeps the same orientation on
/// screen as the camera turns.
/// </summary>
public class SyncCameraRotation : MonoBehaviour
{
    // Update is called once per frame
    private void Update()
    {
        transform.rotation = Camera.main.transform.rotation;
    }
}
