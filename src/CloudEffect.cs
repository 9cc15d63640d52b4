/*
 * Shows a cloud by activating its container and playing the default animation. hide plays
 * "cloud-away" and deactivates the container 0.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudEffect : MonoBehaviour {

    public Animation anim;
    public GameObject container;

    public void show() {
        container.SetActive(true);
        anim.Play();
    }

    public void hide() {
        anim.Play("cloud-away");
        StartCoroutine(hideCoroutine());
    }

    public IEnumerator hideCoroutine() {
        yield return new WaitForSeconds(0.5f);
        container.SetActive(false);
    }

}
