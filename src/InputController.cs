/*
 * Turns player input into left and right moves on GameController. There are three sources: a queue
 * of buffered ints drained by handleInput, the tap buttons (onLeftClick/onRightClick), and mouse
 * or touch swipes read in handleSwipe. inputMode decides which path is live: Tap shows
 * tapControllers, and Swipe lets handleInput poll the pointer. isInputReceiver gates every path.
 * The mode is loaded from Prefs in Awake and saved on each change.
 */
using UnityEngine;
using System.Collections;

public class InputController : MonoBehaviour {
	public static InputController i;

	[Header ("Tap Settings")]
	public int inputBufferSize;
	public GameObject tapControllers;
	
	[Header ("Swipe Settings")]
	public float maxSwipeTime;
	public float minSwipeDist;
	
	
	private float startSwipeTime;
	private float endSwipeTime;
	private Vector3 startSwipePosition;
	private Vector3 endSwipePosition;
	private float swipeDistance;
	private float swipeTime;
	
	private bool _isInputReceiver;
	private InputMode _inputMode;
	private Queue inputBuffer = new Queue();
	
	/// <summary>
	/// When disabled, queued inputs are dropped so they are not replayed later; tap controls are
	/// only toggled in Tap mode, so Swipe mode never shows them.
	/// </summary>
	public bool isInputReceiver {
		get {
			return _isInputReceiver;
		}
		
		set {
			if (isTapMode ()) {
				tapControllers.SetActive (value);
			}
			
			_isInputReceiver = value;
			
			if (!value) {
				inputBuffer.Clear ();
			}
		}
	}
	
	public InputMode inputMode {
		get {
			return _inputMode;
		}
		
		// Also runs from Awake, so GameController.i must already exist when this object wakes.
		set {
			_inputMode = value;
			tapControllers.SetActive (value == InputMode.Tap);
			Prefs.saveInputMode ((int) value);
			
			GameController.i.updateControlInstructions ();
		}
	}
	
	
	void Awake () {
		i = this;
		
		inputMode = (InputMode) Prefs.loadInputMode ();
	}
	
	public bool isTapMode () {
		return inputMode == InputMode.Tap;
	}
	
	public bool isSwipeMode () {
		return inputMode == InputMode.Swipe;
	}

	/// <summary>
	/// Drains one buffered command per call; any value other than Left is treated as Right.
	/// </summary>
	public void handleInput () {
		if (isInputReceiver) {
			if (inputBuffer.Count > 0) {
				if ((int) inputBuffer.Dequeue () == (int) ControlCommand.Type.Left) {
					moveLeft ();
				}
				
				else {
					moveRight ();
				}
			}
			
			if (isSwipeMode ()) {
				handleSwipe ();
			}
		}
	}
	
	/// <summary>
	/// A startSwipeTime of 0 means no swipe is in progress, and resetting it after a hit allows one
	/// swipe per press. Example: minSwipeDist 50, maxSwipeTime 0.5, press at (100,200) at t=1.0,
	/// pointer at (170,200) at t=1.2: 70 ≥ 50 and 0.2 ≤ 0.5, so swipe fires as moveRight while the
	/// button is still held.
	/// </summary>
	public void handleSwipe () {
		if (Input.GetMouseButtonDown (0)) {
			startSwipeTime = Time.time;
			startSwipePosition = Input.mousePosition;
		}
		
		else if (Input.GetMouseButton (0)) {
			if (startSwipeTime != 0f) {
				swipeDistance = (Input.mousePosition - startSwipePosition).magnitude;
				swipeTime = Time.time - startSwipeTime;
				
				if (swipeTime <= maxSwipeTime && swipeDistance >= minSwipeDist) {
					startSwipeTime = 0f;
					
					swipe ();
				}
			}
		}
		
		else if (Input.GetMouseButtonUp (0)) {
			if (startSwipeTime != 0f) {
				swipeDistance = (Input.mousePosition - startSwipePosition).magnitude;
				swipeTime = Time.time - startSwipeTime;
				
				if (swipeTime <= maxSwipeTime && swipeDistance >= minSwipeDist) {
					startSwipeTime = 0f;
					
					swipe ();
				}
			}
		}
	}
	
	private void swipe () {
		Vector2 distance = Input.mousePosition - startSwipePosition;
		
		if (distance.x > 0) {
			moveRight ();
		}
		
		else if (distance.x < 0) {
			moveLeft ();
		}
	}
	
	public void onLeftClick () {
		if (isInputReceiver && isTapMode ()) {
			moveLeft ();
		}
	}
	
	public void onRightClick () {
		if (isInputReceiver && isTapMode ()) {
			moveRight ();
		}
	}

	private void moveLeft () {
		GameController.i.moveLeft ();
	}
	
	private void moveRight () {
		GameController.i.moveRight ();
	}

	public bool isBufferFull () {
		return inputBuffer.Count >= inputBufferSize;
	}
	
	public void addToBuffer (int input) {
		inputBuffer.Enqueue (input);
	}

	public enum InputMode {
		Swipe,
		Tap
	}
}
