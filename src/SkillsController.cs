/*
 * Drives the skills screen: it shows and hides the panel, drives the power-up popup through
 * Animator parameters, and handles clicks that spend diamonds or a rewarded ad. All skill levels,
 * costs and boost timing are read from SkillsModel.i, and DiamondsModel.i is checked and debited
 * before any model change. The skill to upgrade is stored by selectSkill, and upgradeCurrentSkill
 * acts on it later, so selectSkill must run first. Update refreshes the countdown label every
 * frame while a boost is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkillsController : BackViewBehaviour
{
    /// <summary>
    /// Singleton set in Awake; other code reaches the screen through it.
    /// </summary>
    public static SkillsController i;

    /// <summary>
    /// Skill chosen by the last selectSkill call, consumed later by upgradeCurrentSkill.
    /// </summary>
    private SkillsModel.Skills currentSkill;

    private Animator animator;

    private static string ANIMATION_SHOW_KEY = "show";
    /// <summary>
    /// Integer Animator parameter that picks one of the three boost button looks below.
    /// </summary>
    private static string ANIMATION_BOOST_BUTTON_STATE_KEY = "boost_button_state";
    private static int ANIMATION_BOOST_BUTTON_STATE_VIDEO = 1;
    private static int ANIMATION_BOOST_BUTTON_STATE_DIAMONDS_ON = 2;
    private static int ANIMATION_BOOST_BUTTON_STATE_DIAMONDS_OFF = 3;

    public string expiresInHoursFormat;
    public string expiresInMinutesFormat;
    public string expiresInSecondsFormat;
    public Text expiresInText;

    /// <summary>
    /// Stores the singleton and caches the Animator so later calls don't look it up again.
    /// </summary>
    void Awake()
    {
        i = this;
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Registers with the back-button handling before showing the panel, then may start the
    /// tutorial step with a 0.2 delay.
    /// </summary>
    public void showSkills()
    {
        registerView();
        animator.SetBool(ANIMATION_SHOW_KEY, true);

        if (TutorialManager.i.IsSkillsTutorialConditions())
        {
            TutorialManager.i.TryShowTutorialStep("skills_upgrade_button", 0.2f);
        }
    }

    /// <summary>
    /// Does nothing while a tutorial is showing, so the player can't leave mid-tutorial; otherwise
    /// it unregisters, hides the panel and returns to the main menu.
    /// </summary>
    override public void onBackButtonHandler()
    {
        if(!TutorialManager.i.IsShow())
        {
            GameMenuController.playClickSound();
            unregisterView();
            animator.SetBool(ANIMATION_SHOW_KEY, false);
            GameController.i.menuController.showMainMenu();
        }
    }

    public void selectSkill(SkillButtonController currentSkillButton = null)
    {
        currentSkill = currentSkillButton.skill;
    }

    private void showPowerUpPopup()
    {
        animator.SetBool("show_power_up_popup", true);
    }

    private void hidePowerUpPopup()
    {
        animator.SetBool("show_power_up_popup", false);
    }

    private void powerUpSkills()
    {
        SkillsModel.i.powerUpSkills();
    }

    /// <summary>
    /// The popup is hidden before the ad check, so if no ad is ready or there is no connection the
    /// click just closes the popup.
    /// </summary>
    public void onBoostForVideoClick()
    {
        GameMenuController.playClickSound();
        hidePowerUpPopup();

        if (AdsManager.i.isRewardedAdReady() && InternetConnectionManager.IsInternetConnectionAvailable())
        {
            AdsManager.i.showRewardedAdPlacement(boostForVideoResult, AdsManager.PLACEMENT_UPGRADE);
        }
    }

    /// <summary>
    /// Callback from the rewarded ad. It checks the boost again so a second power-up isn't stacked
    /// on one that started while the ad played, since each power-up raises every level by one more.
    /// </summary>
    public void boostForVideoResult(bool success)
    {
        if (success && !SkillsModel.i.IsBoostActive())
        {
            powerUpSkills();
            AnalyticsManager.i.handlePowerUpSkills("video");
        }
    }

    /// <summary>
    /// Diamonds are removed before the power-up is applied; if the player can't afford it, the buy
    /// popup opens with a cost of 0 and no boost is given.
    /// </summary>
    public void onBoostForDiamondsClick()
    {
        GameMenuController.playClickSound();
        hidePowerUpPopup();

        if (!SkillsModel.i.IsBoostActive())
        {
            var cost = SkillsModel.i.GetPowerUpCost();
            if (DiamondsModel.i.haveDiamonds(cost))
            {
                DiamondsModel.i.removeDiamonds(cost);
                powerUpSkills();
                AudioManager.i.PlayOneShot("cash_register");
                AnalyticsManager.i.handlePowerUpSkills("diamonds");
                AnalyticsManager.i.handleDiamondSink(cost, DiamondsModel.Sink.PowerUpSkill);
            }
            else
            {
                GameController.i.showBuyDiamondsPopup(0, QuickBuy.Reason.PowerUpSkill);
            }
        }
    }

    /// <summary>
    /// Opens the popup only when no boost is running, after setting the button state for the
    /// current cost.
    /// </summary>
    public void onBoostSkillPopupClick()
    {
        if (!SkillsModel.i.IsBoostActive())
        {
            var cost = SkillsModel.i.GetPowerUpCost();
            updateBoostPopupState(cost);
            showPowerUpPopup();
        }
    }

    /// <summary>
    /// Chooses the button look by priority: a ready ad wins, then enough diamonds, else the
    /// disabled diamond look. Only ad readiness is checked here, while the click handler also needs
    /// a connection.
    /// </summary>
    private void updateBoostPopupState(int cost)
    {
        var animationState = ANIMATION_BOOST_BUTTON_STATE_DIAMONDS_OFF;
        if (AdsManager.i.isRewardedAdReady())
        {
            animationState = ANIMATION_BOOST_BUTTON_STATE_VIDEO;
        }
        else if (DiamondsModel.i.haveDiamonds(cost))
        {
            animationState = ANIMATION_BOOST_BUTTON_STATE_DIAMONDS_ON;
        }
        animator.SetInteger(ANIMATION_BOOST_BUTTON_STATE_KEY, animationState);
    }

    /// <summary>
    /// Picks the coarsest format that fits the remaining time. For 1h 5m 20s it formats with (1,
    /// 5); for 45s it uses the seconds format with (45). The Hours component drops whole days.
    /// </summary>
    void Update()
    {
        if (SkillsModel.i.IsBoostActive())
        {
            var boostExpiresIn = SkillsModel.i.GetBoostExpiresIn();
            if (boostExpiresIn.Hours > 0)
            {
                expiresInText.text = String.Format(expiresInHoursFormat, boostExpiresIn.Hours, boostExpiresIn.Minutes);
            }
            else if (boostExpiresIn.Minutes > 0)
            {
                expiresInText.text = String.Format(expiresInMinutesFormat, boostExpiresIn.Minutes, boostExpiresIn.Seconds);
            }
            else
            {
                expiresInText.text = String.Format(expiresInSecondsFormat, boostExpiresIn.Seconds);
            }
        }
    }

    public void onPowerUpSkillPopupHideClick()
    {
        GameMenuController.playClickSound();
        hidePowerUpPopup();
    }

    /// <summary>
    /// Counts the skills given that are not maxed and whose next upgrade the player can afford now.
    /// It returns 0 for no arguments, and a repeated skill is counted once per time it appears.
    /// </summary>
    public int availableUpgradeCount(params SkillsModel.Skills[] skills)
    {
        var availableUpgradeCount = 0;
        foreach (var skill in skills) 
        {
            if (!SkillsModel.i.isMaxed(skill) && haveDiamonds(skill))
            {
                availableUpgradeCount ++;
            }   
        }
        return availableUpgradeCount;
    }

    public bool haveDiamonds(SkillsModel.Skills currentSkill)
    {
        int upgradeCost = SkillsModel.i.getUpgradeCost(currentSkill);
        return DiamondsModel.i.haveDiamonds(upgradeCost);
    }

    /// <summary>
    /// If the player can't afford the upgrade, the buy popup gets the real upgrade cost. When the
    /// upgrade succeeds, analytics get the level without any bonus.
    /// </summary>
    public void upgradeCurrentSkill()
    {
        if (!SkillsModel.i.isMaxed(currentSkill))
        {
            var upgradeCost = SkillsModel.i.getUpgradeCost(currentSkill);
            if (DiamondsModel.i.haveDiamonds(upgradeCost))
            {
                AudioManager.i.PlayOneShot("cash_register");
                DiamondsModel.i.removeDiamonds(upgradeCost);
                SkillsModel.i.upgradeSkill(currentSkill);
                SkillsModel.SkillDef skillDef = SkillsModel.i.getSkillDef(currentSkill);
                AnalyticsManager.i.handleUpgradeSkill(skillDef.name, skillDef.getRealLevel());
                AnalyticsManager.i.handleDiamondSink(upgradeCost, DiamondsModel.Sink.UpgradeSkill);
            }
            else
            {
                GameController.i.showBuyDiamondsPopup(upgradeCost, QuickBuy.Reason.UnlockSkill);
            }
        }
    }
}
