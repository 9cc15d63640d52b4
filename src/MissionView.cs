/*
 * Mission screen. show fills each slot from MissionManager's active missions, sets the level
 * number and XP, and subscribes to LevelManager.updateLevelStats, where each landing reward star
 * adds one to the target XP. Each frame while the screen is shown, the displayed XP moves toward
 * the target, ticks a sound, and rolls over into the next level when it passes nextXp. When it has
 * caught up, the screen asks LevelManager to show the level-up view. The back button unsubscribes
 * and closes the screen only while no claim is running and no tutorial is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionView : BackViewBehaviour
{
    public Animator animator;
    public MissionSlot[] missionSlots;

    public Text levelNo;
    public Text levelPercentProgress;
    public Image xpBarImage;
    private LevelManager levelManager;
    public ParticleSystem explosionEffect;
    private float actualXp;
    private float nextXp;
    private float targetXp;
    private bool isShown;
    private float lastClickTime;

    public void show() {
        isShown = true;
        this.registerView();
        this.initSlots();

        levelNo.text = LevelManager.i.CurrentLevel.levelNo.ToString();
        // Starting both at the same value means the bar does not animate when the screen opens.
        actualXp = targetXp = LevelManager.i.GetActualXp();
        nextXp = LevelManager.i.GetNextXp();
        LevelManager.i.updateLevelStats += new LevelManager.LevelManagerDelegate(this.updateLevelStatsHandler);
        animator.SetBool("mission_show", true);
    }

    void Update() {
        if (isShown) {
            this.updateLevelStats();
        }
    }

    private void updateLevelStats() {
        if (actualXp != targetXp) {
            // Moving by deltaTime advances the displayed XP by one point per second.
            actualXp = Mathf.MoveTowards(actualXp, targetXp, Time.deltaTime);
            // Sound throttle: at about 0.0167 s per frame, one frame pushes the timer past 0.01
            // and the next frame plays the sound and resets it, so the sound plays on every other
            // frame.
            if (lastClickTime > 0.01f) {
                lastClickTime = 0;
                AudioManager.i.PlayOneShot("mission_exp_counter");
            } else {
                lastClickTime += Time.deltaTime;
            }
            
            // Rollover: with nextXp 10, actual 10 and target 12 become 0 and 2, and nextXp is read
            // again for the new level.
            if (actualXp >= nextXp) {
                actualXp = actualXp - nextXp;
                targetXp = targetXp - nextXp;
                nextXp = LevelManager.i.GetNextXp();
                levelNo.text = LevelManager.i.CurrentLevel.levelNo.ToString();
            }
        } else {
            // Runs on every frame in which the displayed XP equals the target.
            LevelManager.i.showLevelUpView();
        }
        xpBarImage.fillAmount = actualXp / nextXp;
        if (LevelManager.i.CurrentLevel.levelNo >= LevelManager.i.maxLevel) {
            levelPercentProgress.text = I2.Loc.ScriptLocalization.Get("MAXED");
        } else {
            levelPercentProgress.text = targetXp + " / " + nextXp;
        }
    }

    private void updateLevelStatsHandler() {
        explosionEffect.Play();
        animator.SetTrigger("star_hit");
        // One point is added for each star that lands.
        targetXp++;
    }

    private void initSlots() {
        List<MissionModel> activeMissions = MissionManager.i.ActiveMissions;
        for (int i = 0; i < missionSlots.Length; i++) {
            // Slots beyond the number of active missions get null and show coming soon.
            MissionModel missionModel = activeMissions.Count > i ? activeMissions[i] : null;  
            missionSlots[i].Init(missionModel);

            if (TutorialManager.i.IsMissionsTutorialConditions()) {
                TutorialManager.i.TryShowTutorialStep("mission_claim_button", .4f);
            }
        }
    }

    public override void onBackButtonHandler() {
        if (!LevelManager.i.buttonsLocked && !TutorialManager.i.IsShow()) {
            LevelManager.i.updateLevelStats -= new LevelManager.LevelManagerDelegate(this.updateLevelStatsHandler);
            isShown = false;
            GameMenuController.playClickSound();
            this.unregisterView();
            animator.SetBool("mission_show", false);
            GameController.i.menuController.showMainMenu();
        }
    }
}
