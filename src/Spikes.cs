/*
 * On explode, tints the destroy particles with the current palette's foreground, swaps the sprite
 * for the particles and destroys the object after 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spikes : MonoBehaviour, Explodable {

    public GameObject spriteGameObject;
    public GameObject particlesGameObject;
    public ParticleSystem destroyParticleSystem;

    /// <summary>
    /// Virtual, so subclasses can replace the explosion.
    /// </summary>
    public virtual void explode()
    {
        destroyParticleSystem.startColor = GameController.i.getCurrentPalette().foreground;
        spriteGameObject.SetActive(false);
        particlesGameObject.SetActive(true);
        StartCoroutine(waitAndDestroy());
    }

    IEnumerator waitAndDestroy()
    {
        yield return new WaitForSeconds(1.5f);

        Destroy(gameObject);
    }
}
