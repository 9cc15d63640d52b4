using UnityEngine;

public class MovingSpikes : Spikes
{
    private GameController gameController;
    private Animation anim;
    private int lineNumber;
    private bool isHidden;

    void Start()
    {
        anim = GetComponent<Animation>();
        gameController = GameObject.Find ("GameController").GetComponent<GameController>();
    }

    void Update()
    {
        // The spikes hide once the player reaches the line before theirs. isHidden makes the
        // animation play only once.
        if (gameController.getCurrentLine () == lineNumber - 1  && !isHidden)
        {
            isHidden = true;
            anim.Play ("moving_spikes_hide");
        }
    }

    public void onHidden()
    {
        Destroy (gameObject);
    }

    public void setLineNumber(int lineNumber)
    {
        this.lineNumber = lineNumber;
    }

    /// <summary>
    /// Marking the spikes hidden keeps the hide animation from starting after an explosion.
    /// </summary>
    public override void explode()
    {
        isHidden = true;
        base.explode ();
    }
}
