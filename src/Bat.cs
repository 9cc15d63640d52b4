/*
 * Moves a hazard along a figure-eight around the position it had at Start, until a
 * destroyer-tagged collider makes it explode.
 */
using UnityEngine;

public class Bat : Spikes {

    public float speed;
    public float rangeX;
    public float rangeY;
    private Vector3 basePosition;
    /// <summary>
    /// Phase of the path; setRangeX sets it together with the range.
    /// </summary>
    private float t = 0;
    private bool isDestroyed = false;

    void Start() {
        basePosition = new Vector2(transform.position.x, transform.position.y);
    }

    void FixedUpdate() {
        if (GameController.i.isGamePaused() || isDestroyed) return;

        // The phase advances speed/rangeX radians per second. Speed 2 with rangeX 4 gives 0.5
        // rad/s, or a full loop in about 12.6 s. With rangeX 0 both offsets are zero and the bat
        // stays at its base position.
        if (rangeX != 0) t += speed / rangeX * Time.fixedDeltaTime;
        // offsetX lies in [-rangeX, rangeX].
        var offsetX = rangeX * Mathf.Sin(t);
        // x swings once per 2π of phase while sin·cos swings twice, which traces the figure-eight.
        var offsetY = rangeX * Mathf.Sin(t) * Mathf.Cos(t);
        if (rangeX == 0) {
            offsetY = 0;
        } else {
            // This equals offsetY * rangeY / rangeX, which maps sin·cos from ±rangeX/2 to ±rangeY/2.
            // With rangeX 4 and rangeY 2, the peak is 1.
            offsetY = (offsetY + rangeX) * rangeY / rangeX - rangeY;
        }
        
        transform.position = new Vector3(basePosition.x + offsetX, basePosition.y + offsetY, transform.position.z);
    }

    public void onCollide(Collider2D collider) {
        if (collider.CompareTag("destroyer")){
            explode();
        }
    }

    /// <summary>
    /// The flag is set before the base explode runs, so FixedUpdate stops moving the bat at once.
    /// </summary>
    public override void explode() {
        isDestroyed = true;
        base.explode();
    }

    public void setRangeX(float range, float _t) {
        rangeX = range;
        t = _t;
    }

    /// <summary>
    /// Draws editor marks at the base and at ±rangeX horizontally. basePosition is set only in
    /// Start, so outside play mode the marks sit at the world origin.
    /// </summary>
    void OnDrawGizmos() {
    	Gizmos.color = Color.blue;
        var tickSize = 0.5f;
        Gizmos.DrawLine(
            basePosition + Vector3.down * tickSize,
            basePosition + Vector3.up * tickSize);
        Gizmos.DrawLine(
            basePosition + Vector3.left * tickSize,
            basePosition + Vector3.right * tickSize);

        Gizmos.DrawLine(
            basePosition + Vector3.left * rangeX + Vector3.down * tickSize,
            basePosition + Vector3.left * rangeX + Vector3.up * tickSize);
        Gizmos.DrawLine(
            basePosition + Vector3.left * rangeX + Vector3.left * tickSize,
            basePosition + Vector3.left * rangeX + Vector3.right * tickSize);

        Gizmos.DrawLine(
            basePosition + Vector3.right * rangeX + Vector3.down * tickSize,
            basePosition + Vector3.right * rangeX + Vector3.up * tickSize);
        Gizmos.DrawLine(
            basePosition + Vector3.right * rangeX + Vector3.left * tickSize,
            basePosition + Vector3.right * rangeX + Vector3.right * tickSize);
    }
}
