/*
 * Wraps the trail's particle system: a jump replays it, and a boost forces it to loop until the
 * boost ends.
 */
using UnityEngine;

public class TrailController : MonoBehaviour
{
    private ParticleSystem particles;
    private bool isOriginalLooping;

    // Use this for initialization
    void Start ()
    {
        particles = GetComponent<ParticleSystem>();
    }

    public void onJump ()
    {
        if (particles)
        {
            particles.Play ();
        }
    }

    public void startEmiting ()
    {
        if (particles)
        {
            isOriginalLooping = particles.loop;
            particles.loop = true;
            particles.Play ();
        }
    }

    public void endEmiting ()
    {
        // The system is stopped only if it was not looping before startEmiting, so a trail that
        // already looped keeps running.
        if (particles && !isOriginalLooping)
        {
            particles.loop = false;
            particles.Stop ();
        }
    }
}
