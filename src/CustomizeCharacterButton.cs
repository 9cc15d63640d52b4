/*
 * Drives a purchase button through the Animator integer "state" (0 hidden, 1 on, 2 off) and shows
 * its cost. The animator is cached in Start, so hide, disable and enable must not run before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeCharacterButton : MonoBehaviour {

    static string PARAM_STATE = "state";

    static int STATE_ON = 1;
    static int STATE_OFF = 2;
    static int STATE_HIDDEN = 0;

    public static CustomizeCharacterButton i;

    public Text costText;
    public Button button;

    Animator animator;

    public void Start() {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Only an instance that has a cost text becomes the shared i.
    /// </summary>
    void Awake() {
        if (costText) {
            i = this;
        }
    }

    public void hide() {
        button.interactable = false;
        animator.SetInteger(PARAM_STATE, STATE_HIDDEN);
    }

    public void disable(int cost) {
        button.interactable = true;
        animator.SetInteger(PARAM_STATE, STATE_OFF);
        setCost(cost);
    }

    public void enable(int cost) {
        button.interactable = true;
        animator.SetInteger(PARAM_STATE, STATE_ON);
        // A negative cost, as in enable(-1), leaves the current text unchanged.
        if (cost >= 0) {
            setCost(cost);
        }
    }

    private void setCost(int cost) {
        costText.text = cost.ToString();
    }

}
