/*
 * Pack tile in the shop that turns sold out when its pack name is in PurchaseApi's bought packs,
 * checked once on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCharacterPackItem : MonoBehaviour
{
	public GameObject soldOutLabel;
	public Material grayscaleMaterial;
	public Image itemImage;
	public Button button;
    public Animator animator;
	public string packName;
	
	void Start()
	{
		soldOut(false);
	}

	public void soldOut(bool showAnimation) {
		// Packs not bought are left as they are; nothing here enables the button again.
		if (PurchaseApi.i.boughtPacks.IndexOf(packName) != -1)
		{
			button.interactable = false;
			soldOutLabel.SetActive(true);

			if (showAnimation) 
			{
				animator.SetBool("premium", true);
			}    
		}
	}
}
