/*
 * Loading screen that loads the play_ds scene asynchronously, filling a progress bar with the load
 * progress each frame. Any key press triples the animator's speed, and the application pause state
 * is forwarded to IronSource.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingLevel: MonoBehaviour
{
    public Image progressBar;
    public Animator animator;

    void Update()
    {
        if (Input.anyKeyDown)
        {
            animator.speed = 3;
        }
    }
	
	public void playSound () {
        GetComponent<AudioSource>().Play();
    }
    
	public void loadGame () {
        StartCoroutine(loadScene("play_ds"));
	}

    IEnumerator loadScene(string name)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(name);

        while (!async.isDone)
        {
            progressBar.fillAmount = async.progress;
            yield return null;
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
