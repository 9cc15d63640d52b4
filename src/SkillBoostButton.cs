/*
 * Each frame shows the boost button, the clock when a boost runs, or neither for premium players.
 */
using UnityEngine;

public class SkillBoostButton : MonoBehaviour 
{
	public GameObject boostButton;
	public GameObject clockButton;

	// Update is called once per frame
	void Update () 
	{
		if (AdsManager.i.isPremium())
		{
			clockButton.SetActive(false);
			boostButton.SetActive(false);
		}
        else if (SkillsModel.i.IsBoostActive())
        {
            clockButton.SetActive(true);
            boostButton.SetActive(false);
        }
        else
        {
            clockButton.SetActive(false);
            boostButton.SetActive(true);
        }
    }

	public void onBoostClick()
	{
		GameMenuController.playClickSound();
		SkillsController.i.onBoostSkillPopupClick();
	}
}
