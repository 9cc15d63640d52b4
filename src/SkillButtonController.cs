/*
 * Skill row UI refreshed every frame: level pips, boost styling, and the upgrade button or maxed
 * label. Update runs updateLevel before updateBoost so that the boost styling overrides one pip.
 * Any mouse press closes an open tooltip, and the icon opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillButtonController : MonoBehaviour 
{
	public SkillsModel.Skills skill;
	public Color onColor;
	public Color offColor;
	public Color boostActiveColor;
	public Image[] levelImage;
	public Animator[] levelAnim;
	
	public Image upgradeImage;
	public Text costText;

	public GameObject upgradeButton;
	public GameObject maxedLabel;
	public GameObject tooltipContainer;

	// Update is called once per frame
	void Update () 
	{
		// Any press closes the tooltip, wherever it lands.
		if (Input.GetMouseButtonDown(0) && tooltipContainer.activeInHierarchy)
		{
			tooltipContainer.SetActive(false);
		}

		updateLevel();
		updateBoost();
		updateUpgrade();
	}

	private void updateBoost() 
	{
		if (AdsManager.i.isPremium()) 
		{
			// Premium and boost restyle only the pip at getLevel() - 1: with getLevel() = 3 that
			// is index 2.
			levelImage[SkillsModel.i.getSkillDef(skill).getLevel() - 1].color = onColor;
            levelAnim[SkillsModel.i.getSkillDef(skill).getLevel() - 1].SetInteger("state", 1);
		}
        else if (SkillsModel.i.IsBoostActive())
        {
            levelImage[SkillsModel.i.getSkillDef(skill).getLevel() - 1].color = boostActiveColor;
            levelAnim[SkillsModel.i.getSkillDef(skill).getLevel() - 1].SetInteger("state", 2);
        }
        else
		{
			// Otherwise the pip at index getLevel() is set off, so getLevel() has to stay below
			// levelImage.Length.
			levelImage[SkillsModel.i.getSkillDef(skill).getLevel()].color = offColor;
			levelAnim[SkillsModel.i.getSkillDef(skill).getLevel()].SetInteger("state", 0);
		}
	}

	public void updateUpgrade() 
	{
		if (SkillsModel.i.isMaxed(skill))
		{
			upgradeButton.SetActive(false);
			maxedLabel.SetActive(true);
		}
		else
		{
			upgradeButton.SetActive(true);
			maxedLabel.SetActive(false);
			// The upgrade image shows onColor only when SkillsController reports enough diamonds.
			upgradeImage.color = SkillsController.i.haveDiamonds(skill) ? onColor : offColor;
		}
	}

	public void updateLevel() 
	{
		SkillsModel.SkillDef skillDef = SkillsModel.i.getSkillDef(skill);
		int realLevel = skillDef.getRealLevel();

		for (int i = 0; i < levelImage.Length; i++)
		{
			// Pips below realLevel are on: realLevel 2 lights indexes 0 and 1.
			levelImage[i].color = (realLevel > i) ? onColor : offColor;
		    levelAnim[i].SetInteger("state", (realLevel > i) ? 1 : 0);
		}

		costText.text = SkillsModel.i.getUpgradeCost(skill).ToString();	
	}

	public void onUpgradeClick()
	{
		GameMenuController.playClickSound();
		// Selecting this skill first makes it the one upgradeCurrentSkill acts on.
		SkillsController.i.selectSkill(this);
		SkillsController.i.upgradeCurrentSkill();

		if (TutorialManager.i.IsShow())
		{
			TutorialManager.i.HideTutorial("skills_upgrade_button", null);
		}
	}

	public void onSkillIconClick()
	{
		GameMenuController.playClickSound();
		tooltipContainer.SetActive(true);   
	}
}
