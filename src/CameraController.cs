/*
 * Follows a target with a smoothed orthographic camera and adds screen shake, a timed zoom and a
 * rocking rotation. FixedUpdate moves and rotates the camera, while Update animates its
 * orthographic size. setSize sets the target size and the horizontal clamp that keeps the view
 * inside ±worldSize. Turning ZoomEnabled on zooms in; once that settles, Update eases back out
 * over the rest of the skill's zoom duration.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour {
	public SkillsModel skillsModel;

    public Transform target;
    public float dampTime;
    Vector3 velocity = Vector3.zero;

    public float worldSize;
    public float cameraSize;
    public float zoomCameraSize;
    public float zoomTime;
    public float shakeDuration;
    public float shakeStrength;

    float shakeTimer = 0;
    int rotationDirection = 1;
    float rotationSpeed = 1;

    Camera cam;
    bool clamp = true;
    bool zoomFinished = true;
    bool zoomEnabled = false;

    float zoomVelocity;

    float minX;
    float maxX;
    float targetSize;
    float minRotation;
    float maxRotation;
    Vector3? shakeBasePosition;

    float zoomStartedAt;
    float zoomRemainedDuration;
    float zoomOutTimer;

    public bool ZoomEnabled
    {
            get {
                return zoomEnabled;
            }
 
            set {
                setSize(value ? zoomCameraSize : cameraSize);
                zoomEnabled = value;
            }
    }

    void Start() {
        cam = GetComponent<Camera>();
        setSize(cameraSize);
    }

    void FixedUpdate() {
    	// Removes the previous step's shake offset before following, so offsets never pile up and
    	// smoothing works on the unshaken position.
    	if (shakeBasePosition != null) {
    		transform.position = shakeBasePosition.Value;
            shakeBasePosition = null;
    	}

        if (target) {
            float x = clamp ? Mathf.Clamp(target.position.x, minX, maxX) : target.position.x;
            // Centres the view on a point 5 units above the target; delta is this point minus the
            // world point at the viewport centre at the same depth.
            Vector3 point = new Vector3(x, target.position.y + 5, target.position.z);
            Vector3 viewportPoint = cam.WorldToViewportPoint(point);
            
            Vector3 delta = point - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPoint.z));
            Vector3 destination = transform.position + delta;
            
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);

            rotate();
        }

        if (shakeTimer > 0) {
        	shakeBasePosition = transform.position;
        	shakeTimer -= Time.fixedDeltaTime;
            transform.position += new Vector3(UnityEngine.Random.Range(-shakeStrength, shakeStrength),
                                UnityEngine.Random.Range(-shakeStrength, shakeStrength), 0);
        }
    }


    void rotate() {
    	// Swings between the two bounds, reversing at each. With equal bounds the rotation is set
    	// directly from that value instead.
    	if (maxRotation != minRotation) {
	        if (transform.rotation.z >= maxRotation) {
	            rotationDirection = -1;
	        } else if (transform.rotation.z <= minRotation) {
	            rotationDirection = 1;
	        }

	        transform.Rotate(new Vector3(0, 0, rotationDirection*rotationSpeed*Time.fixedDeltaTime));
	    } else if (maxRotation != transform.rotation.z) {
	    	transform.rotation = new Quaternion(0, 0, maxRotation, 0);
	    }
    }

    void Update() {
        if (GameController.i.isGamePaused()) return;

        var size = cam.orthographicSize;
        if (zoomEnabled && zoomFinished) {
            zoomOutTimer += Time.deltaTime;
            // Lerp clamps its fraction at 1, so after zoomRemainedDuration the size stays at
            // cameraSize.
            size = Mathf.Lerp(zoomCameraSize, cameraSize, zoomOutTimer / zoomRemainedDuration);
            cam.orthographicSize = size;
        } else if (targetSize != size) {
            size = Mathf.SmoothDamp(
                size,
                targetSize,
                ref zoomVelocity,
                zoomTime);

            // Zoom-in counts as done within 0.01 of the target, and the time it took comes off the
            // zoom duration: a 5 s duration with a 1.2 s zoom-in leaves 3.8 s to ease out.
            if (zoomEnabled && Mathf.Abs(size - targetSize) < 0.01f) {
                zoomFinished = true;
                zoomRemainedDuration = skillsModel.getZoomDuration() - (Time.time - zoomStartedAt);
                zoomOutTimer = 0;
            }

            cam.orthographicSize = size;
        }
    }

    public void setSize(float size) {
        targetSize = size;
        // Half the view width is size times the aspect ratio; with worldSize 10, size 5 and a 16:9
        // landscape screen, maxX is about 1.11.
        maxX = worldSize - size * Screen.width / Screen.height;
        minX = -maxX;

        zoomStartedAt = Time.time;
        zoomFinished = false;
        zoomVelocity = 0;
    }

    public void setAutoRoatate(float minRotation, float maxRotation, float speed) {
        this.minRotation = minRotation;
        this.maxRotation = maxRotation;
        this.rotationSpeed = speed;
    }

	public void shake() {
		shakeTimer = shakeDuration;
	}

	public void boostOn() {
		// A shake timer of 1e9 seconds keeps the camera shaking until boostOff clears it, and the
		// smaller dampTime makes it follow more tightly.
		shakeTimer = 1e9f;
        dampTime = 0.05f;
	}

	public void boostOff() {
		shakeTimer = 0f;
        dampTime = 0.15f;
	}

    public void setTarget(Transform target, bool clamp) {
        this.clamp = clamp;
        this.target = target;
    }
}
