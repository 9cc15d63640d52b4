/*
 * Helmet visual on the player. It swaps sprites, plays the collision sound and, on destruct,
 * breaks into two pieces that fly apart and fade. destruct detaches the fragment container, shows
 * it and pushes each piece with a random force and an opposite torque. Update then lowers the
 * alpha by deltaTime until it reaches 0 and destroys both objects.
 */
using UnityEngine;

public class HelmetController : MonoBehaviour {
	
	public GameObject spriteContainer;
	public GameObject fragmentsContainer;
	public GameObject fragmentLeft;
	public GameObject fragmentRight;
	public SpriteRenderer shieldImage;
	public SpriteRenderer shieldChunk1Image;
	public SpriteRenderer shieldChunk2Image;
	private bool destroy = false;
	private float fragmentAlpha = 1.0f;
	
	void Update() {
		if (destroy) {
			// Alpha falls one unit per second, so the fade from 1 takes about one second; Clamp01
			// lets it land exactly on 0.
			fragmentAlpha = Mathf.Clamp01 (fragmentAlpha - Time.deltaTime);
			SpriteRenderer fragmentLeftSpriteRenderer = fragmentLeft.GetComponent<SpriteRenderer>();
			Color colorL = new Color(fragmentLeftSpriteRenderer.color.r, fragmentLeftSpriteRenderer.color.g, fragmentLeftSpriteRenderer.color.b, fragmentAlpha);
			fragmentLeftSpriteRenderer.color = colorL;
			SpriteRenderer fragmentRightSpriteRenderer = fragmentRight.GetComponent<SpriteRenderer>();
			Color colorR = new Color(fragmentRightSpriteRenderer.color.r, fragmentRightSpriteRenderer.color.g, fragmentRightSpriteRenderer.color.b, fragmentAlpha);
			fragmentRightSpriteRenderer.color = colorR;
			if (fragmentAlpha == 0) {
				// The container is destroyed separately because destruct unparented it.
				Destroy (fragmentsContainer);
				Destroy (gameObject);
			}
		}
	}

	public void collideSound(){
        AudioManager.i.PlayOneShot ("collide_helmet_active");
	}
	
	public void destruct() {
		destroy = true;
		// Detached so the pieces move on their own in world space.
		fragmentsContainer.transform.parent = null;
		spriteContainer.SetActive(false);
		fragmentsContainer.SetActive (true);
		Rigidbody2D fragmentBody = fragmentLeft.GetComponent<Rigidbody2D>();
		// The left piece goes up-left (x −100..−50, y 50..100); the right one is mirrored with
		// opposite spin.
		fragmentBody.AddForce(new Vector2(Random.Range(-100f,-50f), Random.Range(50f,100f)));
		fragmentBody.AddTorque(100);
		fragmentBody = fragmentRight.GetComponent<Rigidbody2D>();
		fragmentBody.AddForce(new Vector2(Random.Range(50f,100f), Random.Range(50f,100f)));
		fragmentBody.AddTorque(-100);
	}
	
	public void hide() {
		spriteContainer.SetActive(false);	
	}
	
	public void setSprites(Sprite shield, Sprite shieldChunk1, Sprite shieldChunk2) {
		shieldImage.sprite = shield;
		shieldChunk1Image.sprite = shieldChunk1;
		shieldChunk2Image.sprite = shieldChunk2;
	}
}
