/*
 * Shows the boost count every frame and adds one saved boost per click.
 */
using UnityEngine;
using UnityEngine.UI;


public class BoostCounter : MonoBehaviour {
    public BoostModel boostModel;
    public Text text;

    void Update() {
        text.text = boostModel.getBoostCount().ToString();
    }

    public void OnClick() {
        boostModel.addBoost(1);
    }
}
