/*
 * Shop item that can be marked sold out; on Start it is marked without animation when the player
 * is already premium.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    public GameObject soldOutLabel;
    public Material grayscaleMaterial;
    public Image itemImage;
    public Button button;
    public Animator animator;

    void Start()
    {
        if (AdsManager.i.isPremium())
        {
            soldOut(false);
        }
    }

    /// <summary>
    /// Unlike the pack tile, this marks sold out with no check of its own.
    /// </summary>
    public void soldOut(bool showAnimation)
    {
        button.interactable = false;
        soldOutLabel.SetActive(true);

        if (showAnimation)
        {
            animator.SetBool("premium", true);
        }
    }
}
