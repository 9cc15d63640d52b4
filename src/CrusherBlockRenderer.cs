/*
 * Tells the linked CrusherBlock it is visible whenever this renderer becomes visible to a camera.
 */
using UnityEngine;

public class CrusherBlockRenderer : MonoBehaviour {

    public CrusherBlock crusherBlock;

    void OnBecameVisible() {
        crusherBlock.setVisible(true);
    }

}
